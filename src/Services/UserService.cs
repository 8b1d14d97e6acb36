/*
 * Reads, updates and deletes application users through one context opened in the constructor and
 * shared by all calls on an instance.
 */
using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace LANRENEX.Services
{
    public class UserService : IUserService
    {
        private ApplicationDbContext _context { get; set; }

        public UserService()
        {
            _context = ApplicationDbContext.Create();
        }
        public IList<ApplicationUser> GetAll()
        {
            return _context.Users.ToList();
        }

        public ApplicationUser GetByEmail(string email)
        {
            // Returns null when no user has this email and throws when more than one does.
            return _context.Users.SingleOrDefault(x => x.Email == email);
        }

        public ApplicationUser GetById(string id)
        {
            // Single throws if no user has this id.
            return _context.Users.Single(x => x.Id == id);
        }

        /// <summary>
        /// Returns false on any exception, including an id that Single cannot find.
        /// </summary>
        public bool Delete(string id)
        {
            try
            {
                var item = _context.Users.Single(x => x.Id == id);
                _context.Users.Remove(item);
                _context.SaveChanges();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Only first name, last name and email are copied onto the tracked user, so SaveChanges
        /// detects and writes those changes without an explicit state change. The returned object
        /// is the caller's model, not the tracked entity.
        /// </summary>
        public ApplicationUser Update(ApplicationUser model)
        {
            var item = _context.Users.Single(x => x.Id == model.Id);
            item.FirstName = model.FirstName;
            item.LastName = model.LastName;
            item.Email = model.Email;

            _context.SaveChanges();

            return model;
        }
    }
}
