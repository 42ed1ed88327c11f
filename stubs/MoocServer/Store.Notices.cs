// Stand-in server data of the notice server: the system notices ("1" ordinary, "11" urgent).
public partial class Store
{
    public List<Notice> Notices { get; set; } = new();
}

public class Notice
{
    public string Id { get; set; }
    public string MessageContent { get; set; }
    /// <summary>"1" or "11"; the client reads urgency from the source.</summary>
    public string MessageSource { get; set; }
    public string MessageType { get; set; }
    public string MessageSender { get; set; }
}
