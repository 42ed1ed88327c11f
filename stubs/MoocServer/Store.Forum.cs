// Stand-in server data of the forum server (jsprunWS): its users with the names they are shown under, and one forum
// per course site with its moderators (none seeded: the course page's forum link adds them).
public partial class Store
{
    public Dictionary<string, string> ForumUsers { get; set; } = new();

    public List<Forum> Forums { get; set; } = new();
}

public class Forum
{
    public int Fid { get; set; }
    /// <summary>The course id.</summary>
    public string SiteId { get; set; }
    public string Name { get; set; }
    public List<string> Moderators { get; set; } = new();
}
