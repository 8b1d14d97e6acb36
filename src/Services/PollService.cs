/*
 * Stores and reads polls through one ApplicationDbContext, created with the service and used by
 * every call. Create and Update both run an admin PollViewModel through Copy, into either a new
 * Poll or the tracked stored one, before saving. GetActive picks the running poll as the one with
 * the latest start date already reached.
 */
using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANRENEX.Services
{
    public class PollService : IReadService<Poll>
    {
        private ApplicationDbContext _context { get; set; }

        public PollService()
        {
            _context = ApplicationDbContext.Create();
        }

        /// <summary>
        /// The newest poll whose start date has come, or null when none has started.
        /// </summary>
        public Poll GetActive()
        {
            // Now is read once into a local, so the query compares against a single parameter
            // value. With polls starting ten days ago, yesterday and tomorrow, yesterday's poll is
            // returned.
            var now = DateTime.Now;
            return _context.Polls.Where(x => x.StartDate <= now).OrderByDescending(x => x.StartDate).FirstOrDefault();
        }

        public Poll Get(int id, bool withIncludes = false)
        {
            // withIncludes is ignored, and Find returns null for an unknown id.
            return _context.Polls.Find(id);
        }

        public IList<Poll> GetAll()
        {
            // Newest start date first, with future polls included.
            return _context.Polls.OrderByDescending(x => x.StartDate).ToList();
        }

        public Poll Create(PollViewModel model)
        {
            var result = _context.Polls.Add(Copy(model, new Poll()));
            _context.SaveChanges();

            return result;
        }

        public Poll Update(PollViewModel model)
        {
            // model.Id must name a stored poll. Copy writes into the tracked entity, so
            // SaveChanges updates its row.
            var item = Copy(model, _context.Polls.Find(model.Id));
            _context.SaveChanges();

            return item;
        }

        public bool Delete(int id)
        {
            try
            {
                var item = _context.Polls.Find(id);
                // An unknown id passes null to Remove, which throws, so Delete returns false; any
                // failure while saving also returns false.
                _context.Polls.Remove(item);
                _context.SaveChanges();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static Poll Copy(PollViewModel model, Poll item)
        {
            item.Question = model.Question;
            item.QuestionFrench = model.QuestionFrench;
            item.Answer1 = model.Answer1;
            item.Answer1French = model.Answer1French;
            item.Id1 = model.Id1;
            item.Answer2 = model.Answer2;
            item.Answer2French = model.Answer2French;
            item.Id2 = model.Id2;
            item.Answer3 = model.Answer3;
            item.Answer3French = model.Answer3French;
            item.Id3 = model.Id3;
            item.Answer4 = model.Answer4;
            item.Answer4French = model.Answer4French;
            item.Id4 = model.Id4;
            item.Answer5 = model.Answer5;
            item.Answer5French = model.Answer5French;
            item.Id5 = model.Id5;
            item.StartDate = model.StartDate;
            item.PollId = model.PollId;
            item.CorrectAnswerId = model.CorrectAnswerId;
            item.CorrectText = model.CorrectText;
            item.CorrectTextFrench = model.CorrectTextFrench;
            item.IncorrectText = model.IncorrectText;
            item.IncorrectTextFrench = model.IncorrectTextFrench;

            return item;
        }
    }
}
