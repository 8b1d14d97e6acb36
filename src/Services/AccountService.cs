/*
 * Generates user names that no member has taken yet.
 */
using LANRENEX.Models.Database;
using System.Linq;
using System.Security.Cryptography;

namespace LANRENEX.Services
{
    public class AccountService
    {
        /// <summary>
        /// A new user name that no member has yet: "kid" and six digits.
        /// </summary>
        public static string GetUserName()
        {
            using (var context = ApplicationDbContext.Create())
            using (var random = RandomNumberGenerator.Create())
            {
                var data = new byte[4];
                string name;
                do
                {
                    random.GetBytes(data);
                    // Four random bytes give an unsigned number, which is reduced to 0 through
                    // 999999 and zero-padded: 4294967295 gives kid967295 and 42 gives kid000042.
                    // The loop retries while the name already exists.
                    name = "kid" + (System.BitConverter.ToUInt32(data, 0) % 1000000).ToString("D6");
                }
                while (context.Users.Any(x => x.UserName == name));

                return name;
            }
        }
    }
}
