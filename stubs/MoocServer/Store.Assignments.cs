// Stand-in server data of the assignment area: assignments by course, and the students' submissions.
public partial class Store
{
    public List<Assignment> Assignments { get; set; } = new();

    public List<Submission> Submissions { get; set; } = new();
}

public class Assignment
{
    public string Id { get; set; }
    public string CourseId { get; set; }
    public string Title { get; set; }
    public string Content { get; set; }
    /// <summary>Java time (ms since 1970-01-01 UTC).</summary>
    public long BeginTime { get; set; }
    public long EndTime { get; set; }
    /// <summary>Attachment ids joined with ','.</summary>
    public string AttachIds { get; set; }
}

public class Submission
{
    public string Id { get; set; }
    public string AssignmentId { get; set; }
    public string UserName { get; set; }
    public string Content { get; set; }
    public string AttachIds { get; set; }
    public string Feedback { get; set; }
    public string FeedbackAttachIds { get; set; }
    public bool IsGraded { get; set; }
    public string GradePoint { get; set; }
    public bool IsRejected { get; set; }
}
