/*
 * Form model holding one required, well-formed e-mail address.
 */
using System.ComponentModel.DataAnnotations;

namespace LANRENEX.Models
{
    public class ForgotPasswordModel
    {
        [Required]
        [EmailAddress]
        public string Email { get; set; }
    }
}
