/*
 * Pairs an ActivityType value with a free-form string of data.
 */
namespace LANRENEX.Models
{
    public class PointsViewModel
    {
        public ActivityType Type { get; set; }
        public string Data { get; set; }
    }
}
