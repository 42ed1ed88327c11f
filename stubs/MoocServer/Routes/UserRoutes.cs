// Stand-in for the MOOC web API's user routes: the token's user info, change password, register, update profile.
public static class UserRoutes
{
    public record PasswordChange(string OriginalPassword, string NewPassword);
    public record Registration(string UserName, string RealName, string Password, string DomainId);

    public static object Info(User u) => new { u.UserName, u.RealName, u.CasRoleId, u.DomainParts, u.AdditionalInfo };

    public static void Map(WebApplication app, Store store)
    {
        app.MapGet("/MOOC/User/Info", (HttpContext ctx) => Results.Json(Info(store.UserOf(ctx))));

        app.MapPut("/MOOC/User/ModifyPassword", (HttpContext ctx, PasswordChange change) =>
        {
            var user = store.UserOf(ctx);
            lock (store.Lock)
            {
                if (user.Password != change.OriginalPassword || string.IsNullOrEmpty(change.NewPassword))
                    return Results.BadRequest();
                user.Password = change.NewPassword;
            }
            return Results.Ok();
        });

        // Called from the login panel before anyone is logged in (no token needed, see Program.cs).
        app.MapPost("/MOOC/User/Register", (Registration r) =>
        {
            lock (store.Lock)
            {
                if (store.Users.Any(u => u.UserName == r.UserName))
                    return Results.Conflict();
                store.Users.Add(new User { UserName = r.UserName, RealName = r.RealName, Password = r.Password, CasRoleId = "student", DomainParts = new() { r.DomainId } });
            }
            return Results.Ok();
        });

        // A domain asks for some fields only; the ones the request leaves null stay as they are.
        app.MapPut("/MOOC/User/UpdateInformation", (HttpContext ctx, UserInfo info) =>
        {
            var user = store.UserOf(ctx);
            lock (store.Lock)
                foreach (var p in typeof(UserInfo).GetProperties())
                    p.SetValue(user.AdditionalInfo, p.GetValue(info) ?? p.GetValue(user.AdditionalInfo));
            return Results.Ok();
        });
    }
}
