// Stand-in for the MOOC web API's assignment routes: list, detail, add, modify, delete; submit, resubmit, submissions,
// submission detail, grade and feedback.
public static class AssignmentRoutes
{
    public record AssignmentInfo(string Title, string Content, long BeginTime, long EndTime, string AttachIds);
    public record SubmitionInfo(string Content, string AttachIds);

    /// <summary>"a,b" → [{id, flag}].</summary>
    static IEnumerable<object> Ids(string ids, string flag) =>
        (ids ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(id => new { id, flag });

    public static void Map(WebApplication app, Store store)
    {
        const string P = "/MOOC/Assignment/";

        // Each assignment of the course with the caller's own submission state.
        app.MapGet(P + "GetAll", (HttpContext ctx) =>
        {
            var user = store.UserOf(ctx).UserName;
            string courseId = ctx.Request.Query["courseid"];
            lock (store.Lock)
                return Results.Json(store.Assignments.Where(a => a.CourseId == courseId).Select(a =>
                {
                    var s = store.Submissions.FirstOrDefault(x => x.AssignmentId == a.Id && x.UserName == user);
                    return new
                    {
                        id = a.Id, title = a.Title, beginTime = a.BeginTime, endTime = a.EndTime, gradePoint = s?.GradePoint,
                        isGrade = s != null && s.IsGraded ? 1 : 0, isSubmit = s != null ? 1 : 0, isRejected = s?.IsRejected ?? false, submitId = s?.Id
                    };
                }).ToList());
        });

        app.MapGet(P + "GetAssignmentDetail", (HttpContext ctx) =>
        {
            string id = ctx.Request.Query["assignmentid"];
            lock (store.Lock)
            {
                var a = store.Assignments.FirstOrDefault(x => x.Id == id);
                return a == null ? Results.NotFound() : Results.Json(new { content = a.Content, attachmentIds = Ids(a.AttachIds, null) });
            }
        });

        app.MapPost(P + "Add", (HttpContext ctx, AssignmentInfo info) =>
        {
            var a = new Assignment { Id = Store.NewId(), CourseId = ctx.Request.Query["courseid"] };
            lock (store.Lock)
            {
                if (!store.Courses.Any(c => c.Id == a.CourseId))
                    return Results.NotFound();
                (a.Title, a.Content, a.BeginTime, a.EndTime, a.AttachIds) = info;
                store.Assignments.Add(a);
            }
            return Results.Json(new { id = a.Id });
        });

        app.MapPut(P + "Modify", (HttpContext ctx, AssignmentInfo info) =>
        {
            string id = ctx.Request.Query["announceid"];
            lock (store.Lock)
            {
                var a = store.Assignments.FirstOrDefault(x => x.Id == id);
                if (a == null)
                    return Results.NotFound();
                (a.Title, a.Content, a.BeginTime, a.EndTime, a.AttachIds) = info;
            }
            return Results.Ok();
        });

        app.MapDelete(P + "Delete", (HttpContext ctx) =>
        {
            string id = ctx.Request.Query["assignmentid"];
            lock (store.Lock)
            {
                if (store.Assignments.RemoveAll(x => x.Id == id) == 0)
                    return Results.NotFound();
                store.Submissions.RemoveAll(s => s.AssignmentId == id);
            }
            return Results.Ok();
        });

        // A student submits once; later changes go through ResubmitAssignment.
        app.MapPost(P + "SubmitAssignment", (HttpContext ctx, SubmitionInfo info) =>
        {
            var s = new Submission { Id = Store.NewId(), AssignmentId = ctx.Request.Query["assignmentid"], UserName = ctx.Request.Query["studentid"], Content = info.Content, AttachIds = info.AttachIds };
            lock (store.Lock)
            {
                if (!store.Assignments.Any(a => a.Id == s.AssignmentId))
                    return Results.NotFound();
                if (store.Submissions.Any(x => x.AssignmentId == s.AssignmentId && x.UserName == s.UserName))
                    return Results.Conflict();
                store.Submissions.Add(s);
            }
            return Results.Json(new { id = s.Id });
        });

        app.MapPost(P + "ResubmitAssignment", (HttpContext ctx, SubmitionInfo info) =>
        {
            string id = ctx.Request.Query["submitid"];
            lock (store.Lock)
            {
                var s = store.Submissions.FirstOrDefault(x => x.Id == id);
                if (s == null)
                    return Results.NotFound();
                (s.Content, s.AttachIds, s.IsRejected) = (info.Content, info.AttachIds, false);
            }
            return Results.Ok();
        });

        app.MapGet(P + "GetAllSubmitedStudent", (HttpContext ctx) =>
        {
            string id = ctx.Request.Query["assignmentid"];
            lock (store.Lock)
                return Results.Json(store.Submissions.Where(s => s.AssignmentId == id).Select(s => new
                {
                    id = s.Id, userName = s.UserName, gradePoint = s.GradePoint, isGraded = s.IsGraded, submited = true, isRejected = s.IsRejected
                }).ToList());
        });

        // isGraded travels as the text "True"/"False"; attachments: flag "1" submitted, "2" feedback.
        app.MapGet(P + "GetSubmitionDetail", (HttpContext ctx) =>
        {
            string id = ctx.Request.Query["submitid"];
            lock (store.Lock)
            {
                var s = store.Submissions.FirstOrDefault(x => x.Id == id);
                return s == null ? Results.NotFound() : Results.Json(new
                {
                    id = s.Id, content = s.Content, feedback = s.Feedback, gradePoint = s.GradePoint, isGraded = s.IsGraded ? "True" : "False",
                    isRejected = s.IsRejected, attachIds = Ids(s.AttachIds, "1").Concat(Ids(s.FeedbackAttachIds, "2"))
                });
            }
        });

        // Points "0" (what the client sends for a cleared grade) take the grade away.
        app.MapPost(P + "GradeAssignment", (HttpContext ctx) =>
        {
            string id = ctx.Request.Query["submitid"], points = ctx.Request.Query["points"];
            if (!double.TryParse(points, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value))
                return Results.BadRequest();
            lock (store.Lock)
            {
                var s = store.Submissions.FirstOrDefault(x => x.Id == id && x.UserName == ctx.Request.Query["username"]);
                if (s == null)
                    return Results.NotFound();
                (s.IsGraded, s.GradePoint) = value == 0 ? (false, null) : (true, points);
            }
            return Results.Ok();
        });

        app.MapPost(P + "FeedBackAssignment", (HttpContext ctx, SubmitionInfo info) =>
        {
            string id = ctx.Request.Query["submitid"];
            lock (store.Lock)
            {
                var s = store.Submissions.FirstOrDefault(x => x.Id == id);
                if (s == null)
                    return Results.NotFound();
                (s.Feedback, s.FeedbackAttachIds) = (info.Content, info.AttachIds);
            }
            return Results.Ok();
        });
    }
}
