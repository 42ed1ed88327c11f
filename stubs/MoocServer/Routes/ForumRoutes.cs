// Stand-in for the forum server (its own host, no token), as the course page's forum link calls it: GETs whose
// arguments travel in headers, base64 (UTF-8) but for fid, to add a user, add a site's forum, get the site's forum id
// (text) and add a moderator; then the two pages the browser opens, login.jsp?user and forumdisplay.jsp?fid=.
using System.Text;

public static class ForumRoutes
{
    static string Header(HttpContext ctx, string name) => Encoding.UTF8.GetString(Convert.FromBase64String(ctx.Request.Headers[name].ToString()));

    public static void Map(WebApplication app, Store store)
    {
        const string ws = "/jsprunWS/services/user/";
        app.MapGet(ws + "userAdd", (HttpContext ctx) =>
        {
            lock (store.Lock) store.ForumUsers[Header(ctx, "userName")] = Header(ctx, "nickName");
            return Results.Ok();
        });

        // A site has one forum: adding it again keeps the one it has.
        app.MapGet(ws + "forumAdd", (HttpContext ctx) =>
        {
            var site = Header(ctx, "siteid");
            lock (store.Lock)
                if (store.Forums.All(f => f.SiteId != site))
                    store.Forums.Add(new Forum { Fid = store.Forums.Count + 1, SiteId = site, Name = Header(ctx, "forumName") });
            return Results.Ok();
        });

        app.MapGet(ws + "getForumBySiteid", (HttpContext ctx) =>
        {
            var site = Header(ctx, "siteid");
            lock (store.Lock)
            {
                var forum = store.Forums.FirstOrDefault(f => f.SiteId == site);
                return forum == null ? Results.NotFound() : Results.Text(forum.Fid.ToString());
            }
        });

        app.MapGet(ws + "addModerator", (HttpContext ctx) =>
        {
            var user = Header(ctx, "userName");
            lock (store.Lock)
            {
                var forum = store.Forums.FirstOrDefault(f => f.Fid.ToString() == ctx.Request.Headers["fid"].ToString());
                if (forum == null || !store.ForumUsers.ContainsKey(user)) return Results.NotFound();
                if (!forum.Moderators.Contains(user)) forum.Moderators.Add(user);
                return Results.Ok();
            }
        });

        // The query is the bare user name.
        app.MapGet("/login.jsp", (HttpContext ctx) =>
        {
            lock (store.Lock)
                return store.ForumUsers.TryGetValue(ctx.Request.QueryString.Value?.TrimStart('?') ?? "", out var name)
                    ? Results.Text("已登录论坛：" + name) : Results.NotFound();
        });

        app.MapGet("/forumdisplay.jsp", (int fid) =>
        {
            lock (store.Lock)
            {
                var forum = store.Forums.FirstOrDefault(f => f.Fid == fid);
                return forum == null ? Results.NotFound()
                    : Results.Text(forum.Name + " 版主：" + string.Join("，", forum.Moderators.Select(m => store.ForumUsers[m])));
            }
        });
    }
}
