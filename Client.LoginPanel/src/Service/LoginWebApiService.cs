/*
 * Calls the MOOC web API's user routes over HTTP, using the client returned by the token service's
 * GetHttpClient for each call. Each method builds its address with Url and, where there is a body,
 * sends JSON built by Json. A non-success status becomes an exception through
 * EnsureSuccessStatusCode. Register alone first maps 409 Conflict to UserExistedException, so
 * callers can tell a taken name from other failures.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Client.Infrastructure.ServiceInterface;
using Client.LoginPanel.Interface;
using Model.WebApi;
using Newtonsoft.Json;

namespace Client.LoginPanel.Service
{
    /// <summary>
    /// The user routes of the MOOC web API, called as the token's user.
    /// </summary>
    public class LoginWebApiService : ILoginWebApiService
    {
        /// <summary>
        /// Registration refused because the user name is taken.
        /// </summary>
        public class UserExistedException : Exception
        {
        }

        private readonly IHostConfigurationService _hostConfigurationService;
        private readonly IClientTokenService _clientTokenService;

        public LoginWebApiService(IHostConfigurationService hostConfigurationService, IClientTokenService clientTokenService)
        {
            _hostConfigurationService = hostConfigurationService;
            _clientTokenService = clientTokenService;
        }

        public async Task<UserCasInfoModel> GetUserInfo()
        {
            // GET on Info. The body is read as a string and deserialized with Json.NET, so an
            // empty body yields null rather than an exception.
            var response = await _clientTokenService.GetHttpClient().GetAsync(Url("Info"));
            response.EnsureSuccessStatusCode();
            return JsonConvert.DeserializeObject<UserCasInfoModel>(await response.Content.ReadAsStringAsync());
        }

        public async Task ModifyPassword(string originalPassword, string newPassword)
        {
            // The anonymous object serializes its property names from the parameter names, giving
            // the JSON keys originalPassword and newPassword.
            var response = await _clientTokenService.GetHttpClient().PutAsync(Url("ModifyPassword"),
                Json(new { originalPassword, newPassword }));
            response.EnsureSuccessStatusCode();
        }

        public async Task Register(UserRegistrationModel registration)
        {
            var response = await _clientTokenService.GetHttpClient().PostAsync(Url("Register"), Json(registration));
            // Checked before EnsureSuccessStatusCode. That call would otherwise turn 409 into a
            // plain HttpRequestException and hide why registration failed.
            if (response.StatusCode == HttpStatusCode.Conflict)
            {
                throw new UserExistedException();
            }
            response.EnsureSuccessStatusCode();
        }

        public async Task UpdateInformation(UserSakaiInfoModel information)
        {
            var response = await _clientTokenService.GetHttpClient().PutAsync(Url("UpdateInformation"), Json(information));
            response.EnsureSuccessStatusCode();
        }

        private Uri Url(string action)
        {
            // Standard relative resolution against MoocWebApiBase. A base ending in a slash keeps
            // its last path segment and gets MOOC/User/<action> appended. A base without the
            // trailing slash has that last segment replaced.
            return new Uri(new Uri(_hostConfigurationService.MoocWebApiBase), "MOOC/User/" + action);
        }

        private static StringContent Json(object body)
        {
            // Uses default Json.NET settings and labels the body as UTF-8 application/json. A null
            // body serializes to the text null.
            return new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        }
    }
}
