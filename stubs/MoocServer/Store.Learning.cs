// Stand-in server data of the learning tab: each course's catalog as one flat list of folders (topics, learning units,
// the two root folders of a unit and the folders below them, each with its files), and the students' learning time.
public partial class Store
{
    public List<Folder> Folders { get; set; } = new();

    /// <summary>Learning sessions: seconds a student spent in a learning unit (summed per unit and per course).</summary>
    public List<ProgressEntry> Progress { get; set; } = new();

    public List<Folder> ChildrenOf(string parentId) => Folders.Where(f => f.ParentId == parentId).OrderBy(f => f.Order).ToList();
}

public class Folder
{
    public string Id { get; set; }
    /// <summary>The course id for a topic, the topic id for a learning unit, else the parent folder's id.</summary>
    public string ParentId { get; set; }
    /// <summary>Topic, LearningUnit or Folder.</summary>
    public string Kind { get; set; }
    public string Title { get; set; }
    public int Order { get; set; }
    public bool Hide { get; set; }
    /// <summary>Course or Special (topics only).</summary>
    public string TopicType { get; set; }
    /// <summary>CoursewareFolder or ExtendFolder (the two roots of a learning unit only).</summary>
    public string FolderType { get; set; }
    public string Guidance { get; set; }
    public string GuidanceAttachment { get; set; }
    public long LearningTime { get; set; }
    public List<FolderFile> Files { get; set; } = new();
}

/// <summary>A file in a folder, as the client's FileModel reads it.</summary>
public class FolderFile
{
    public string Id { get; set; }
    public string Name { get; set; }
    public long Size { get; set; }
    public int SizePreview { get; set; }
    public string Url { get; set; }
    public string UrlPreview { get; set; }
    public string Type { get; set; }
    public string TypePreview { get; set; }
}

public class ProgressEntry
{
    public string UserId { get; set; }
    public string CourseId { get; set; }
    public string LearningUnitId { get; set; }
    public long Seconds { get; set; }
}
