using System.Net.Http;
using System.Threading.Tasks;
using DotNetOpenAuth.OAuth2;
using Microsoft.AspNet.SignalR.Client;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 令牌、带令牌的 HttpClient 和 SignalR 连接
    /// </summary>
    public interface IClientTokenService
    {
        HttpClient GetHttpClient();
        Task<IAuthorizationState> GetToken(string username, string password);
        Task SetTokenAndStartHubConnection(string token);
        Task<bool> WebApiServiceWorkingCheck();
        void StopConnection();
        IHubProxy GetMoocHubProxy();
    }
}
