using Microsoft.AspNet.Identity.EntityFramework;

namespace LANRENEX.Models.Database
{
    /// <summary>
    /// A site member. IsRegistered starts true, like its column default; users made by a contest
    /// entry or an upload are stored unregistered and cannot sign in.
    /// </summary>
    public class ApplicationUser : IdentityUser
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string ChildName { get; set; }

        public string Province { get; set; }

        public bool IsRulesAgree { get; set; }

        public bool OptIn { get; set; }

        public bool IsRegistered { get; set; } = true;
    }
}
