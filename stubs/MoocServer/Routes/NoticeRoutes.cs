// Stand-in for the notice server (its own host, no token): list the notices of a type, add one, change one's type.
using System.Text.Json;

public static class NoticeRoutes
{
    /// <summary>The notice server's names as they are: the client cuts the body at "{\"ids\":" and ",\"messageCnt\"".</summary>
    private static readonly JsonSerializerOptions AsNamed = new();

    public static void Map(WebApplication app, Store store)
    {
        app.MapPost("/getSystemMessage.json", (string type) =>
        {
            lock (store.Lock)
            {
                var ids = store.Notices.Where(n => n.MessageSource == type)
                    .Select(n => new { id = n.Id, n.MessageContent, n.MessageSource }).ToList();
                return Results.Json(new { ids, messageCnt = ids.Count }, AsNamed);
            }
        });

        app.MapPost("/addMessage.json", (string messageSender, string messageType, string messageSource, string messageContent) =>
        {
            var notice = new Notice { Id = Store.NewId(), MessageSender = messageSender, MessageType = messageType, MessageSource = messageSource, MessageContent = messageContent };
            lock (store.Lock) store.Notices.Add(notice);
            return Results.Json(new { result = "success", id = notice.Id }, AsNamed);
        });

        // Marking a notice urgent or ordinary sets its type, which is also the source it is listed and coloured by.
        app.MapPost("/updateSysMessage.json", (string id, string content, string type) =>
        {
            lock (store.Lock)
            {
                var notice = store.Notices.FirstOrDefault(n => n.Id == id);
                if (notice == null) return Results.NotFound();
                notice.MessageContent = content ?? notice.MessageContent;
                notice.MessageType = notice.MessageSource = type;
                return Results.Json(new { result = "success" }, AsNamed);
            }
        });
    }
}
