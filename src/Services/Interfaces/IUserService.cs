/*
 * User operations keyed by string id or e-mail; Delete reports success as a bool, and Update
 * returns a user.
 */
using System.Collections.Generic;
using LANRENEX.Models.Database;

namespace LANRENEX.Services.Interfaces
{
    public interface IUserService
    {
        IList<ApplicationUser> GetAll();

        ApplicationUser GetByEmail(string email);

        ApplicationUser GetById(string id);

        bool Delete(string id);

        ApplicationUser Update(ApplicationUser model);
    }
}
