// Stand-in for the MOOC web API's attachment routes: register an uploaded file as an attachment, read it back by id.
public static class AttachmentRoutes
{
    public static void Map(WebApplication app, Store store)
    {
        app.MapPost("/MOOC/Attachment/Register", (HttpContext ctx, Attachment a) =>
        {
            a.Id = Store.NewId();
            a.CourseId = ctx.Request.Query["courseid"];
            lock (store.Lock) store.Attachments.Add(a);
            return Results.Json(new { fileid = a.Id });
        });

        app.MapGet("/MOOC/Attachment/GetById", (HttpContext ctx) =>
        {
            string id = ctx.Request.Query["fileid"];
            Attachment a;
            lock (store.Lock) a = store.Attachments.FirstOrDefault(x => x.Id == id);
            return a == null ? Results.NotFound() : Results.Json(new
            {
                id = a.Id, name = a.Title, size = a.SizeUpload, sizePreview = (int)a.SizePreview,
                url = a.UrlUpload, urlPreview = a.UrlPreview, type = a.TypeUpload, typePreview = a.TypePreview
            });
        });
    }
}
