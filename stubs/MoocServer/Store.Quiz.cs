// Stand-in server data of the quiz server (Sakai samigo web service): each course's quiz site with its assessments, and
// the names users are shown under there (set by changeName, not seeded).
public partial class Store
{
    public List<QuizSite> QuizSites { get; set; } = new();

    public Dictionary<string, string> QuizNames { get; set; } = new();
}

public class QuizSite
{
    /// <summary>The course id.</summary>
    public string SiteId { get; set; }
    public List<string> Assessments { get; set; } = new();
}
