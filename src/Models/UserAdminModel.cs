using LANRENEX.Models.Database;

namespace LANRENEX.Models
{
    /// <summary>
    /// Flat projection of a user for the admin list. Points holds the user's point total.
    /// </summary>
    public class UserAdminModel
    {
        public string Id { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string UserName { get; set; }

        public string Email { get; set; }

        public int Points { get; set; }
    }
}
