// Stand-in for the MOOC web API's learning routes: a course's catalog (topics, special topics, learning units), the
// folders of a learning unit (courseware, activities, extra resources) and their files, and the course centre's clone of
// one course's topics into another; every edit changes the Store.
using System.Text.Json;
using System.Text.Json.Serialization;

public static class LearningRoutes
{
    public record NewFolder(string Title, int Order);
    public record Rename(string NewTitle);
    public record LearningUnitSubmition(string Title, string Guidance, long LearningTime, string GuidanceAttachment);

    /// <summary>Folders without a folder type leave the key out (the client's enum takes no null).</summary>
    static readonly JsonSerializerOptions Json = new(Store.Json) { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

    static object FolderJson(Store store, Folder f)
    {
        var children = store.ChildrenOf(f.Id);
        return new
        {
            id = f.Id, parentID = f.ParentId, title = f.Title, folderType = f.FolderType, itemsCount = children.Count + f.Files.Count,
            subItem = SubItem(store, f, children)
        };
    }

    static object SubItem(Store store, Folder f, List<Folder> children) =>
        new { subFolders = children.Select(c => FolderJson(store, c)).ToList(), files = f.Files };

    static object UnitJson(Folder u) => new
    {
        id = u.Id, parentID = u.ParentId, order = u.Order, title = u.Title, guidance = u.Guidance,
        guidanceAttachment = u.GuidanceAttachment, learningTime = u.LearningTime
    };

    /// <summary>Runs the change on the folder of that id under the lock; 404 when there is none.</summary>
    static IResult Change(Store store, string id, Action<Folder> change)
    {
        lock (store.Lock)
        {
            var f = store.Folders.FirstOrDefault(x => x.Id == id);
            if (f == null) return Results.NotFound();
            change(f);
        }
        return Results.Ok();
    }

    static Folder Add(Store store, string parentId, string kind, string title, int order, string topicType = null, string folderType = null)
    {
        var f = new Folder { Id = Store.NewId(), ParentId = parentId, Kind = kind, Title = title, Order = order, TopicType = topicType, FolderType = folderType };
        store.Folders.Add(f);
        return f;
    }

    /// <summary>Swaps the item with its neighbour among the siblings of its kind (course topics, special topics…).</summary>
    static IResult Move(Store store, string parentId, string itemId, int step)
    {
        lock (store.Lock)
        {
            var item = store.Folders.FirstOrDefault(f => f.Id == itemId && f.ParentId == parentId);
            if (item == null) return Results.NotFound();
            var siblings = store.ChildrenOf(parentId).Where(f => f.Kind == item.Kind && f.TopicType == item.TopicType).ToList();
            var i = siblings.IndexOf(item);
            if (i + step >= 0 && i + step < siblings.Count)
                (siblings[i], siblings[i + step]) = (siblings[i + step], siblings[i]);
            for (var n = 0; n < siblings.Count; n++) siblings[n].Order = n + 1;
        }
        return Results.Ok();
    }

    /// <summary>Copies the folder with everything below it (new ids) under the parent.</summary>
    static void Copy(Store store, Folder f, string parentId, int order)
    {
        var copy = JsonSerializer.Deserialize<Folder>(JsonSerializer.Serialize(f));
        (copy.Id, copy.ParentId, copy.Order) = (Store.NewId(), parentId, order);
        store.Folders.Add(copy);
        foreach (var child in store.ChildrenOf(f.Id)) Copy(store, child, copy.Id, child.Order);
    }

    public static void Map(WebApplication app, Store store)
    {
        app.MapGet("/MOOC/Course/Catalog", (string courseid) =>
        {
            lock (store.Lock)
                return Results.Json(store.ChildrenOf(courseid).Where(t => t.Kind == "Topic").Select(t => new
                {
                    id = t.Id, parentID = t.ParentId, order = t.Order, title = t.Title, hide = t.Hide, topicType = t.TopicType,
                    moduleList = store.ChildrenOf(t.Id).Select(UnitJson).ToList()
                }).ToList(), Json);
        });

        app.MapGet("/MOOC/LearningUnit/Root", (string learningunitid) =>
        {
            lock (store.Lock) return Results.Json(store.ChildrenOf(learningunitid).Select(f => FolderJson(store, f)).ToList(), Json);
        });

        app.MapGet("/MOOC/Courseware/GetCoursewareStruct", (string coursewarefolderid) =>
        {
            lock (store.Lock) return Results.Json(store.ChildrenOf(coursewarefolderid).Select(f => FolderJson(store, f)).ToList(), Json);
        });

        app.MapGet("/MOOC/ExtraResource/GetExtraResource", (string folderid) =>
        {
            lock (store.Lock)
            {
                var f = store.Folders.FirstOrDefault(x => x.Id == folderid);
                return f == null ? Results.NotFound() : Results.Json(SubItem(store, f, store.ChildrenOf(f.Id)), Json);
            }
        });

        app.MapPost("/MOOC/Folder/AddCourseTopic", (string courseid, NewFolder n) =>
        {
            lock (store.Lock) Add(store, courseid, "Topic", n.Title, n.Order, "Course");
            return Results.Ok();
        });

        app.MapPost("/MOOC/Folder/AddSpecialTopic", (string courseid, NewFolder n) =>
        {
            lock (store.Lock) Add(store, courseid, "Topic", n.Title, n.Order, "Special");
            return Results.Ok();
        });

        app.MapPost("/MOOC/Folder/NewFolder", (string folderid, NewFolder n) =>
        {
            lock (store.Lock)
            {
                if (store.Folders.All(f => f.Id != folderid)) return Results.NotFound();
                Add(store, folderid, "Folder", n.Title, n.Order);
            }
            return Results.Ok();
        });

        // A new learning unit comes with its two root folders, for coursewares and for extra resources.
        app.MapPost("/MOOC/Folder/NewLearningUnit", (string topicid, LearningUnitSubmition s) =>
        {
            lock (store.Lock)
            {
                if (store.Folders.All(f => f.Id != topicid)) return Results.NotFound();
                var unit = Add(store, topicid, "LearningUnit", s.Title, store.ChildrenOf(topicid).Count + 1);
                (unit.Guidance, unit.LearningTime, unit.GuidanceAttachment) = (s.Guidance, s.LearningTime, s.GuidanceAttachment);
                Add(store, unit.Id, "Folder", "课件", 1, folderType: "CoursewareFolder");
                Add(store, unit.Id, "Folder", "扩展资源", 2, folderType: "ExtendFolder");
            }
            return Results.Ok();
        });

        app.MapPut("/MOOC/Folder/EditLearningUnit", (string learningunitid, LearningUnitSubmition s) =>
            Change(store, learningunitid, u => (u.Title, u.Guidance, u.LearningTime, u.GuidanceAttachment) = (s.Title, s.Guidance, s.LearningTime, s.GuidanceAttachment)));

        app.MapPut("/MOOC/Folder/PutFolder", (string folderid, Rename r) => Change(store, folderid, f => f.Title = r.NewTitle));

        app.MapPut("/MOOC/Folder/SetTopicHidden", (string topicid) => Change(store, topicid, t => t.Hide = true));

        app.MapPut("/MOOC/Folder/SetTopicPublic", (string topicid) => Change(store, topicid, t => t.Hide = false));

        app.MapPut("/MOOC/Folder/MoveFolderUp", (string parentid, string itemid) => Move(store, parentid, itemid, -1));

        app.MapPut("/MOOC/Folder/MoveFolderDown", (string parentid, string itemid) => Move(store, parentid, itemid, 1));

        // Deletes the folder (topic, learning unit…) with everything below it.
        app.MapDelete("/MOOC/Folder/DeleteFolder", (string folderid) =>
        {
            lock (store.Lock)
            {
                var gone = store.Folders.Where(f => f.Id == folderid).ToList();
                if (gone.Count == 0) return Results.NotFound();
                for (var i = 0; i < gone.Count; i++) gone.AddRange(store.Folders.Where(f => f.ParentId == gone[i].Id));
                store.Folders.RemoveAll(gone.Contains);
            }
            return Results.Ok();
        });

        // The body is the client's JsonFilePostModel: the fields of an attachment registration.
        app.MapPost("/MOOC/File/AddFileToFolder", (string folderid, Attachment a) => Change(store, folderid, f => f.Files.Add(new FolderFile
        {
            Id = Store.NewId(), Name = a.Title, Size = a.SizeUpload, SizePreview = (int)a.SizePreview, Url = a.UrlUpload,
            UrlPreview = a.UrlPreview, Type = a.TypeUpload, TypePreview = a.TypePreview
        })));

        app.MapDelete("/MOOC/Folder/DeleteFile", (string fileid) =>
        {
            lock (store.Lock)
            {
                var folder = store.Folders.FirstOrDefault(f => f.Files.Any(x => x.Id == fileid));
                if (folder == null) return Results.NotFound();
                folder.Files.RemoveAll(x => x.Id == fileid);
            }
            return Results.Ok();
        });

        // The course page's clone (a course dropped onto it): the source's topics and special topics, with their
        // learning units and folders, are appended to the target's; the answer counts the copies of each kind.
        app.MapPost("/MOOC/CourseCenter/CloneCourse", (string source, string target) =>
        {
            if (source == target) return Results.BadRequest("不能把课堂克隆到同一课堂");
            lock (store.Lock)
            {
                if (store.Courses.All(c => c.Id != source) || store.Courses.All(c => c.Id != target)) return Results.NotFound();
                var topics = store.ChildrenOf(source).Where(t => t.Kind == "Topic").ToList();
                foreach (var t in topics)
                    Copy(store, t, target, store.ChildrenOf(target).Count(x => x.Kind == "Topic" && x.TopicType == t.TopicType) + 1);
                return Results.Json(new { chapterCount = topics.Count(t => t.TopicType == "Course"), specialCount = topics.Count(t => t.TopicType == "Special") });
            }
        });
    }
}
