// Stand-in server data of the hub agents and the behaviour collector: academic-office announcements and the
// behaviour records the clients send.
public partial class Store
{
    public List<Announcement> Announcements { get; set; } = new();

    public List<BehaviorRecord> Behaviors { get; set; } = new();
}

public class Announcement
{
    public string Id { get; set; }
    public string MessageContent { get; set; }
    /// <summary>Java milliseconds.</summary>
    public long MessageCreateTime { get; set; }
}

public class BehaviorRecord
{
    public string UserName { get; set; }
    public string Behavior { get; set; }
    public string TargetId { get; set; }
    public long Time { get; set; }
}
