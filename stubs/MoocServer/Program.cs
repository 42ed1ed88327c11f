// Stand-in for every server the MOOC clients talk to: loads seed.json into a Store, checks bearer tokens on /MOOC/...,
// and maps each area's routes (one static class per area under Routes/, each with Map(app, store)).
var builder = WebApplication.CreateBuilder(args);
builder.WebHost.ConfigureKestrel(k => k.Limits.MaxRequestBodySize = null); // uploads travel base64 in one SOAP message
var app = builder.Build();
var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));

// As the servers stood in for do, repeated slashes in a path count as one (the forum link opens its host + "/login.jsp").
app.Use((ctx, next) =>
{
    ctx.Request.Path = new PathString(System.Text.RegularExpressions.Regex.Replace(ctx.Request.Path.Value ?? "", "//+", "/"));
    return next(ctx);
});
app.UseRouting();

app.Use(async (ctx, next) =>
{
    var path = ctx.Request.Path;
    if (path.StartsWithSegments("/MOOC") && !path.StartsWithSegments("/MOOC/Status/ServerTime") && !path.StartsWithSegments("/MOOC/User/Register")
        && store.UserOf(ctx) == null)
    {
        ctx.Response.StatusCode = 401;
        return;
    }
    await next();
});

AuthRoutes.Map(app, store);
AttachmentRoutes.Map(app, store);
AssignmentRoutes.Map(app, store);
UserRoutes.Map(app, store);
FileServiceRoutes.Map(app, store);
SignalRRoutes.Map(app, store);
OnlineRoutes.Map(app, store);
LearningRoutes.Map(app, store);
CourseMemberRoutes.Map(app, store);
CourseCenterRoutes.Map(app, store);
NoticeRoutes.Map(app, store);
CloudDiskRoutes.Map(app, store);
QuizRoutes.Map(app, store);
ForumRoutes.Map(app, store);

app.Run();
