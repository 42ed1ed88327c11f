// Stand-in for the MOOC file service: SOAP 1.1 over HTTP as the WCF client (basicHttpBinding) sends it at
// /MoocFileService.svc (UploadAndBackUp, Download, GetServiceState, ConcelUpLoad), and plain GET of the stored files.
using System.Xml.Linq;

public static class FileServiceRoutes
{
    static readonly XNamespace S = "http://schemas.xmlsoap.org/soap/envelope/", T = "http://tempuri.org/";

    // The same extension → MIME table as the client's Model.FileTypeDict.
    static readonly Dictionary<string, string> Mime = new()
    {
        ["xps"] = "application/vnd.ms-xpsdocument", ["doc"] = "application/msword",
        ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
        ["ppt"] = "application/vnd.ms-powerpoint",
        ["pptx"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation",
        ["xls"] = "application/vnd.ms-excel", ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
        ["pdf"] = "application/pdf", ["png"] = "image/png", ["jpg"] = "image/jpeg",
        ["swf"] = "application/x-shockwave-flash", ["wmv"] = "video/x-ms-wmv", ["wma"] = "audio/x-ms-wma"
    };

    public static string MimeOf(string name) =>
        Mime.TryGetValue(Path.GetExtension(name ?? "").TrimStart('.').ToLowerInvariant(), out var m) ? m : "application/octet-stream";

    /// <summary>The stored file a URL names: its path, absolute or relative, escaped or not, maybe with an extension appended.</summary>
    public static StoredFile FindFile(Store store, string url)
    {
        var u = Uri.UnescapeDataString(url ?? "");
        lock (store.Lock)
            return store.Files.Where(f => u.Contains(Uri.UnescapeDataString(f.Url))).MaxBy(f => f.Url.Length);
    }

    /// <summary>Stores a file and returns it (its Url is /files/id/name).</summary>
    public static StoredFile AddFile(Store store, string name, byte[] data)
    {
        var f = new StoredFile { Id = Store.NewId(), Name = name, Mime = MimeOf(name), Data = data };
        lock (store.Lock) store.Files.Add(f);
        return f;
    }

    public static void Map(WebApplication app, Store store)
    {
        app.MapPost("/MoocFileService.svc", async (HttpContext ctx) =>
        {
            XDocument doc;
            try { doc = await XDocument.LoadAsync(ctx.Request.Body, LoadOptions.None, ctx.RequestAborted); }
            catch (System.Xml.XmlException e) { return Fault("Bad SOAP message: " + e.Message); }
            var header = doc.Root?.Element(S + "Header");
            var body = doc.Root?.Element(S + "Body")?.Elements().FirstOrDefault();
            string H(string name) => (string)header?.Element(T + name);
            switch (ctx.Request.Headers["SOAPAction"].ToString().Trim('"').Split('/').Last())
            {
                case "UploadAndBackUp":
                    var name = H("M01_FileName");
                    if (string.IsNullOrEmpty(name)) return Soap(ProcessInfo(null, "No file name."), new XElement(T + "CloudProcessInfo"));
                    byte[] data;
                    try { data = Convert.FromBase64String((string)body?.Element(T + "FileStream") ?? ""); }
                    catch (FormatException) { return Fault("The file content is not base64."); }
                    return Soap(ProcessInfo(AddFile(store, name, data), ""), new XElement(T + "CloudProcessInfo"));
                case "Download":
                    var url = (string)body?.Element(T + "url");
                    var file = FindFile(store, url);
                    return file == null ? Fault("No file at " + url)
                        : Soap(null, new XElement(T + "DownloadResponse", new XElement(T + "DownloadResult", Convert.ToBase64String(file.Data))));
                case "GetServiceState":
                    return Soap(null, new XElement(T + "GetServiceStateResponse", new XElement(T + "GetServiceStateResult", true)));
                case "ConcelUpLoad":
                    return Soap(null, new XElement(T + "ConcelUpLoadResponse"));
                default:
                    return Fault("The stand-in file service does not support " + ctx.Request.Headers["SOAPAction"]);
            }
        });

        // Plain GET of a stored file (the preview URLs); anything else unknown is 404.
        app.MapFallback("{**path}", (HttpContext ctx) =>
        {
            var f = HttpMethods.IsGet(ctx.Request.Method) ? FindFile(store, ctx.Request.Path.Value) : null;
            return f == null ? Results.NotFound() : Results.Bytes(f.Data, f.Mime);
        });
    }

    // The CloudProcessInfo message headers: the stand-in cannot convert documents, so the preview is the file itself.
    static IEnumerable<XElement> ProcessInfo(StoredFile f, string error) => new (string, object)[]
    {
        ("M00_Succeeded", f != null), ("M11_SourceUrl", f?.Url ?? ""), ("M12_SourceSize", f?.Data.LongLength ?? 0),
        ("M13_SourceMimeType", f?.Mime ?? ""), ("M21_PreviewUrl", f?.Url ?? ""), ("M22_PreviewSize", f?.Data.LongLength ?? 0),
        ("M23_PreviewMimeType", f?.Mime ?? ""), ("MZZ_ErrorMessage", error)
    }.Select(p => new XElement(T + p.Item1, p.Item2));

    static IResult Soap(IEnumerable<XElement> headers, XElement body, int status = 200) => Results.Text(
        new XElement(S + "Envelope", new XAttribute(XNamespace.Xmlns + "s", S), new XElement(S + "Header", headers), new XElement(S + "Body", body))
            .ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8", null, status);

    static IResult Fault(string message) =>
        Soap(null, new XElement(S + "Fault", new XElement("faultcode", "s:Client"), new XElement("faultstring", message)), 500);
}
