// Stand-in server data: all the stand-in servers keep, in memory, loaded straight from seed.json (camelCase names).
// A new area adds its lists in a file of its own (Store.<Area>.cs: `public partial class Store`, with its classes) and
// its entries to seed.json; take Lock around every use.
using System.Text.Json;
using System.Text.Json.Serialization;

public partial class Store
{
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

    [JsonIgnore] public readonly object Lock = new();

    public List<User> Users { get; set; } = new();

    /// <summary>Access token → user name.</summary>
    public Dictionary<string, string> Tokens { get; set; } = new();

    public List<Attachment> Attachments { get; set; } = new();

    public List<StoredFile> Files { get; set; } = new();

    /// <summary>SignalR connections by connection token (not seeded).</summary>
    [JsonIgnore] public Dictionary<string, HubClient> Connections { get; } = new();

    public static Store Load(string path) => JsonSerializer.Deserialize<Store>(File.ReadAllText(path), Json);

    public static string NewId() => Guid.NewGuid().ToString("N");

    /// <summary>The user of the request's "Authorization: Bearer token" header, or null (answer 401).</summary>
    public User UserOf(HttpContext ctx)
    {
        var header = ctx.Request.Headers.Authorization.ToString();
        if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) return null;
        lock (Lock)
            return Tokens.TryGetValue(header[7..].Trim(), out var name) ? Users.FirstOrDefault(u => u.UserName == name) : null;
    }

    /// <summary>Names of the users with an open SignalR connection.</summary>
    public List<string> ConnectedUsers()
    {
        lock (Lock) return Connections.Values.Where(c => c.Connected && c.Alive).Select(c => c.User).Distinct().ToList();
    }
}

public class User
{
    public string UserName { get; set; }
    public string Password { get; set; }
    public string RealName { get; set; }
    public string CasRoleId { get; set; }
    public List<string> DomainParts { get; set; } = new();
    /// <summary>A student's own class, which a course joined gives him (null for most users).</summary>
    public string ClassCode { get; set; }
    public UserInfo AdditionalInfo { get; set; } = new();
}

public class UserInfo
{
    public string Email { get; set; }
    public string Institution { get; set; }
    public string InterestedCourses { get; set; }
    public string Occupation { get; set; }
    public string Phone { get; set; }
    public string Position { get; set; }
    public string Qq { get; set; }
    public string Sex { get; set; }
    public string Wechat { get; set; }
}

/// <summary>A registered attachment: the client's JsonAttachmentRegistrationModel plus id and course.</summary>
public class Attachment
{
    public string Id { get; set; }
    public string CourseId { get; set; }
    public string Title { get; set; }
    [JsonPropertyName("username")] public string UserName { get; set; }
    [JsonPropertyName("size_upload")] public long SizeUpload { get; set; }
    [JsonPropertyName("size_preview")] public long SizePreview { get; set; }
    [JsonPropertyName("url_upload")] public string UrlUpload { get; set; }
    [JsonPropertyName("url_preview")] public string UrlPreview { get; set; }
    [JsonPropertyName("type_upload")] public string TypeUpload { get; set; }
    [JsonPropertyName("type_preview")] public string TypePreview { get; set; }
    public string Storage { get; set; }
}

/// <summary>A file held by the file service (seed data gives Data as base64); Url defaults to /files/id/name.</summary>
public class StoredFile
{
    private string _url;
    public string Id { get; set; }
    public string Name { get; set; }
    public string Mime { get; set; }
    public byte[] Data { get; set; } = Array.Empty<byte>();
    public string Url { get => _url ?? "/files/" + Id + "/" + Uri.EscapeDataString(Name ?? ""); set => _url = value; }
}
