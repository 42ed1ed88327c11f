// Stand-in for the MOOC hub methods the clients' agents invoke (online users of a course, academic-office
// announcements) and for the behaviour collector (stores each record; GET lists them for a check).
using System.Text.Json;

public static class OnlineRoutes
{
    public const int AnnouncementPageSize = 10;

    public static void Map(WebApplication app, Store store)
    {
        HubMethods.Register("GetCourseOnlineUsers", (user, args) =>
        {
            var online = store.ConnectedUsers();
            lock (store.Lock)
                return store.Courses.First(c => c.Id == args[0].GetString()).Members.Select(m => m.UserId).Where(online.Contains).ToList();
        });

        // Pages count from 1, newest first.
        HubMethods.Register("GetAnnouncements", (user, args) =>
        {
            lock (store.Lock)
                return store.Announcements.OrderByDescending(a => a.MessageCreateTime)
                    .Skip((args[0].GetInt32() - 1) * AnnouncementPageSize).Take(AnnouncementPageSize).ToList();
        });

        HubMethods.Register("EditAnnouncement", (user, args) =>
        {
            var edited = args[0].Deserialize<Announcement>(Store.Json);
            lock (store.Lock) store.Announcements.First(a => a.Id == edited.Id).MessageContent = edited.MessageContent;
            return null;
        });

        HubMethods.Register("DeleteAnnouncement", (user, args) =>
        {
            lock (store.Lock) store.Announcements.RemoveAll(a => a.Id == args[0].GetString());
            return null;
        });

        app.MapPost("/UserBehavior/Collect", (BehaviorRecord record) =>
        {
            lock (store.Lock) store.Behaviors.Add(record);
            return Results.Ok();
        });

        app.MapGet("/UserBehavior/List", () =>
        {
            lock (store.Lock) return Results.Json(store.Behaviors.ToList());
        });
    }
}
