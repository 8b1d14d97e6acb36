using System;

namespace LANRENEX.Models.Database
{
    /// <summary>
    /// One point a member earned by an activity; Data names what it was earned on.
    /// </summary>
    public class Point
    {
        public int Id { get; set; }

        public string UserName { get; set; }

        public int PostID { get; set; }

        public ActivityType Type { get; set; }

        public string Data { get; set; }

        public int AssociatedPostID { get; set; }

        public DateTime CreationDate { get; set; } = DateTime.Now;

        public DateTime DeleteDate { get; set; } = DateTime.MaxValue;
    }
}
