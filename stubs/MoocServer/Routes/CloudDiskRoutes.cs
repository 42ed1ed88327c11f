// Stand-in for the MOOC web API's cloud-disk routes: the user's root directory with the tree below it, and the changes
// the client makes (move a file or a directory into another, move up, rename, delete); every change changes the Store.
public static class CloudDiskRoutes
{
    static object DirectoryJson(Store store, CloudDirectory d) => new
    {
        id = d.Id, title = d.Title,
        subItem = new
        {
            subDirectories = store.CloudDirectories.Where(s => s.ParentId == d.Id).Select(s => DirectoryJson(store, s)).ToList(),
            files = d.Files
        }
    };

    /// <summary>
    /// Runs the change under the lock on the user's own directories (the one of that id, and the one holding the file
    /// of that id); 404 when there is none, 400 when the change refuses.
    /// </summary>
    static IResult Change(Store store, HttpContext ctx, string directoryId, string fileId, Func<List<CloudDirectory>, CloudDirectory, CloudDirectory, bool> change)
    {
        var user = store.UserOf(ctx).UserName;
        lock (store.Lock)
        {
            var own = store.CloudDirectories.Where(d => d.Owner == user).ToList();
            var directory = own.FirstOrDefault(d => d.Id == directoryId);
            var holder = own.FirstOrDefault(d => d.Files.Any(f => f.Id == fileId));
            if ((directoryId != null && directory == null) || (fileId != null && holder == null)) return Results.NotFound();
            return change(own, directory, holder) ? Results.Ok() : Results.BadRequest();
        }
    }

    static CloudDirectory Parent(List<CloudDirectory> own, CloudDirectory d) => own.FirstOrDefault(p => p.Id == d?.ParentId);

    static bool MoveFile(CloudDirectory from, CloudDirectory to, string fileId)
    {
        if (to == null) return false;
        var file = from.Files.Single(f => f.Id == fileId);
        from.Files.Remove(file);
        to.Files.Add(file);
        return true;
    }

    public static void Map(WebApplication app, Store store)
    {
        app.MapGet("/MOOC/CloudDisk/Root", (HttpContext ctx) =>
        {
            var user = store.UserOf(ctx).UserName;
            lock (store.Lock)
            {
                var root = store.CloudDirectories.FirstOrDefault(d => d.Owner == user && d.ParentId == null);
                if (root == null)
                    store.CloudDirectories.Add(root = new CloudDirectory { Id = Store.NewId(), Owner = user, Title = "我的网盘" });
                return Results.Json(DirectoryJson(store, root));
            }
        });

        app.MapPut("/MOOC/CloudDisk/MoveFile", (HttpContext ctx, string fileid, string directoryid) =>
            Change(store, ctx, directoryid, fileid, (own, to, from) => MoveFile(from, to, fileid)));

        app.MapPut("/MOOC/CloudDisk/MoveUpFile", (HttpContext ctx, string fileid) =>
            Change(store, ctx, null, fileid, (own, _, from) => MoveFile(from, Parent(own, from), fileid)));

        // A directory is not moved into itself or below itself.
        app.MapPut("/MOOC/CloudDisk/MoveDirectory", (HttpContext ctx, string directoryid, string destinationid) =>
            Change(store, ctx, directoryid, null, (own, d, _) =>
            {
                var to = own.FirstOrDefault(x => x.Id == destinationid);
                for (var up = to; up != null; up = Parent(own, up))
                    if (up == d) return false;
                if (to == null || d.ParentId == null) return false;
                d.ParentId = to.Id;
                return true;
            }));

        // A directory moves into its parent's parent; the root and the directories right below it cannot.
        app.MapPut("/MOOC/CloudDisk/MoveUpDirectory", (HttpContext ctx, string directoryid) =>
            Change(store, ctx, directoryid, null, (own, d, _) =>
            {
                var to = Parent(own, Parent(own, d));
                if (to == null) return false;
                d.ParentId = to.Id;
                return true;
            }));

        app.MapPut("/MOOC/CloudDisk/RenameDirectory", (HttpContext ctx, string directoryid, LearningRoutes.Rename r) =>
            Change(store, ctx, directoryid, null, (own, d, _) => { d.Title = r.NewTitle; return true; }));

        // Deletes the directory with everything below it; the root stays.
        app.MapDelete("/MOOC/CloudDisk/DeleteDirectory", (HttpContext ctx, string directoryid) =>
            Change(store, ctx, directoryid, null, (own, d, _) =>
            {
                if (d.ParentId == null) return false;
                var gone = new List<CloudDirectory> { d };
                for (var i = 0; i < gone.Count; i++) gone.AddRange(own.Where(x => x.ParentId == gone[i].Id));
                store.CloudDirectories.RemoveAll(gone.Contains);
                return true;
            }));

        app.MapDelete("/MOOC/CloudDisk/DeleteFile", (HttpContext ctx, string fileid) =>
            Change(store, ctx, null, fileid, (own, _, from) => from.Files.RemoveAll(f => f.Id == fileid) > 0));
    }
}
