// Stand-in for the OAuth2 token endpoint (password grant, bearer tokens) and the MOOC server status check.
using System.Security.Cryptography;

public static class AuthRoutes
{
    public const string ServiceGuid = "6f1c2a8e-4b7d-4e2a-9c1e-3d5f7a9b0c21"; // = Model.ServerConstants.ServiceGuid

    public static void Map(WebApplication app, Store store)
    {
        app.MapPost("/OAuth/Token", async (HttpContext ctx) =>
        {
            var form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : null;
            if (form == null || form["grant_type"] != "password")
                return Results.Json(new { error = "unsupported_grant_type", error_description = "Only the password grant is supported." }, statusCode: 400);
            lock (store.Lock)
            {
                var user = store.Users.FirstOrDefault(u => u.UserName == form["username"] && u.Password == form["password"]);
                if (user == null)
                    return Results.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, statusCode: 400);
                var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
                store.Tokens[token] = user.UserName;
                return Results.Json(new { access_token = token, token_type = "bearer", expires_in = 86400 });
            }
        });

        app.MapGet("/MOOC/Status/ServerTime", () => new { serviceVersion = ServiceGuid });
    }
}
