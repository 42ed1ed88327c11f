// Stand-in for the quiz server (its own host, no token), as the course page's quiz link calls it: the assessments page
// of a course's site for a user, the user's shown name, and the two pages the browser then opens.
public static class QuizRoutes
{
    public static void Map(WebApplication app, Store store)
    {
        // The answer is the URL (text) of the site's assessments page for the user in that role.
        app.MapPost("/samigows/user/getAssessmentsUrl/{user}/{role}/{site}", (HttpContext ctx, string user, string role, string site) =>
        {
            lock (store.Lock)
                if (store.QuizSites.All(s => s.SiteId != site)) return Results.NotFound();
            return Results.Text($"{ctx.Request.Scheme}://{ctx.Request.Host}/samigows/site/{site}/{user}?role={role}");
        });

        app.MapPost("/samigows/user/changeName/{chineseName}/{user}", (string chineseName, string user) =>
        {
            lock (store.Lock) store.QuizNames[user] = chineseName;
            return Results.Ok();
        });

        app.MapGet("/samigows/user/logIntoSakai/{user}", (string user) =>
        {
            lock (store.Lock) return Results.Text("已登录：" + store.QuizNames.GetValueOrDefault(user, user));
        });

        app.MapGet("/samigows/site/{site}/{user}", (string site, string user, string role) =>
        {
            lock (store.Lock)
            {
                var quizSite = store.QuizSites.FirstOrDefault(s => s.SiteId == site);
                if (quizSite == null) return Results.NotFound();
                return Results.Text(store.QuizNames.GetValueOrDefault(user, user) + "（" + role + "）的测验：" + string.Join("，", quizSite.Assessments));
            }
        });
    }
}
