using LANRENEX.Models.Database;
using System;
using System.Linq;
using System.Web;

namespace LANRENEX.Services
{
    /// <summary>
    /// Points members earn by activity, one a record, and the stars their total gives. Each call
    /// works on its own context, since controllers record points on background tasks.
    /// </summary>
    public class PointsService
    {
        /// <summary>
        /// Points a star takes, and the most stars a member can hold.
        /// </summary>
        public const int PointsPerStar = 10;

        public const int MaxStars = 5;

        public Point Create(Point item)
        {
            using (var context = ApplicationDbContext.Create())
            {
                var result = context.Points.Add(item);
                context.SaveChanges();

                HttpRuntime.Cache.Remove(CacheKey(item.UserName));

                return result;
            }
        }

        /// <summary>
        /// The key under which BaseController caches a member's total for the layout.
        /// </summary>
        public static string CacheKey(string userName)
        {
            return "Points-" + userName;
        }

        public int Get(string userName)
        {
            using (var context = ApplicationDbContext.Create())
            {
                return context.Points.Count(x => x.UserName == userName);
            }
        }

        public int GetStars(int points)
        {
            return Math.Min(MaxStars, Math.Max(0, points) / PointsPerStar);
        }
    }
}
