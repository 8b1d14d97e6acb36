using System.ComponentModel.DataAnnotations;
using LANRENEX.Helpers;

namespace LANRENEX.Models
{
    /// <summary>
    /// The parent's and child's details given on joining, or with a contest entry or upload.
    /// </summary>
    public class RegisterModel
    {
        [Required]
        public string FirstName { get; set; }

        [Required]
        public string LastName { get; set; }

        [Required]
        [EmailAddress]
        public string Email { get; set; }

        public string PhoneNumber { get; set; }

        public string Province { get; set; }

        public string ChildFirstName { get; set; }

        public bool OptIn { get; set; }

        [AlwaysTrue(ErrorMessage = "Please accept the rules")]
        public bool ConfirmRules { get; set; }
    }
}
