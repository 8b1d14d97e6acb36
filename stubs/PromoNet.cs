// Stand-in for the PromoNet client types and its poll server, which are not here. The server is
// answered in-process (see Start.cs) for the PromoNetDomain setting's address: a posted PollVote
// is tallied per poll and option, and the Poll comes back with the counts.
namespace PromoNet
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Serialization;

    public class PollVote
    {
        public string IPAddress { get; set; }

        public int OptionId { get; set; }
    }

    public class Poll
    {
        public int Id { get; set; }

        public List<PollOption> Options { get; set; } = new List<PollOption>();
    }

    public class PollOption
    {
        public int Id { get; set; }

        public int Votes { get; set; }
    }

    public class ContestEntry
    {
    }

    public class EmailItem
    {
    }

    public static class PollServer
    {
        private static readonly Dictionary<int, Poll> _polls = new Dictionary<int, Poll>();

        /// <summary>Answers POST .../PollService.svc/poll/{id} with a PollVote body.</summary>
        public static byte[] Answer(Uri uri, byte[] body)
        {
            var match = Regex.Match(uri.AbsolutePath, "/PollService\\.svc/poll/([0-9]+)$");
            if (!match.Success)
            {
                throw new System.Net.WebException("Not found: " + uri);
            }
            var vote = (PollVote)new XmlSerializer(typeof(PollVote)).Deserialize(new MemoryStream(body));
            Poll poll;
            lock (_polls)
            {
                int id = int.Parse(match.Groups[1].Value);
                if (!_polls.TryGetValue(id, out poll))
                {
                    poll = _polls[id] = new Poll { Id = id };
                }
                var option = poll.Options.FirstOrDefault(x => x.Id == vote.OptionId);
                if (option == null)
                {
                    poll.Options.Add(option = new PollOption { Id = vote.OptionId });
                }
                option.Votes++;

                var output = new MemoryStream();
                new XmlSerializer(typeof(Poll)).Serialize(output, poll);
                return output.ToArray();
            }
        }
    }
}
