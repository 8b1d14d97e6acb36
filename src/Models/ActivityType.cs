namespace LANRENEX.Models
{
    /// <summary>
    /// What a member did to earn a point.
    /// </summary>
    public enum ActivityType
    {
        Poll,
        Content,
        Join,
        Game,
        Upload
    }
}
