// Stand-in server data of the cloud-disk client: each user's cloud disk as one flat list of directories (the root has no
// parent), each with its files (the files' bytes are in Files, served by the file service).
public partial class Store
{
    public List<CloudDirectory> CloudDirectories { get; set; } = new();
}

public class CloudDirectory
{
    public string Id { get; set; }
    /// <summary>The user whose cloud disk holds the directory.</summary>
    public string Owner { get; set; }
    /// <summary>Null for the user's root directory.</summary>
    public string ParentId { get; set; }
    public string Title { get; set; }
    public List<FolderFile> Files { get; set; } = new();
}
