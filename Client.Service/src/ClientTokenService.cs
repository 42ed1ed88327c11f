/*
 * Connects the client to its server. The constructor builds an OAuth2 client from the configured
 * authorization server and a SignalR hub connection with a MoocHub proxy.
 * WebApiServiceWorkingCheck creates the shared HttpClient and compares the server's service
 * version. GetToken trades a user name and password for a token, and SetTokenAndStartHubConnection
 * puts that token on both the HttpClient and the hub connection before starting the hub. The
 * HttpClient exists only after WebApiServiceWorkingCheck has run, so that check must come before
 * SetTokenAndStartHubConnection and GetHttpClient.
 */
using Client.Infrastructure.Configurations;
using Microsoft.AspNet.SignalR.Client.Transports;
using PublishLogger;
using System.Windows;

namespace Client.Service
{
    using System;
    using System.Configuration;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;
    using System.Windows.Threading;

    using Client.Infrastructure.ServiceInterface;

    using DotNetOpenAuth.OAuth2;

    using Microsoft.AspNet.SignalR.Client;

    using Model;
    using Model.WebApi;

    using Newtonsoft.Json;

    public class ClientTokenService : IClientTokenService
    {
        public const string TokenPath = "/OAuth/Token";

        private readonly IExceptionCollectingService _exceptionCollectingService;

        private readonly IMetroMessageBoxService _metroMessageBoxService;

        private readonly WebServerClient _webServerClient;

        private HttpClient _client;

        private readonly HubConnection _hubConnection;

        private readonly IHubProxy _moocHubProxy;

        #region ctor and methods

        public ClientTokenService(IExceptionCollectingService exceptionCollectingService, IMetroMessageBoxService metroMessageBoxService)
        {
            _exceptionCollectingService = exceptionCollectingService;
            _metroMessageBoxService = metroMessageBoxService;

            var authorizationServerBaseAddress = new Uri(ConfigurationManager.AppSettings["AuthorizationServerBaseAddress"]);
            var serverDescription = new AuthorizationServerDescription
                                        {
                                            AuthorizationEndpoint = new Uri(authorizationServerBaseAddress, "/OAuth/Authorize"),
                                            TokenEndpoint = new Uri(authorizationServerBaseAddress, TokenPath)
                                        };

            _webServerClient = new WebServerClient(serverDescription);
            _hubConnection = new HubConnection(AppConfigurationManager.HostConfigurationSection.MoocSignalRHostIpPort);
            // The proxy is created before the connection starts, because SignalR needs hub proxies
            // to exist at start.
            _moocHubProxy = _hubConnection.CreateHubProxy("MoocHub"); //HubProxy
        }

        public async Task<bool> WebApiServiceWorkingCheck()
        {
            _client = new HttpClient();

            var serverStatusDtoAddress = new Uri(AppConfigurationManager.HostConfigurationSection.MoocWebApiHostIpPort);
            var statusPath = string.Format("{0}/{1}", "MOOC/Status", "ServerTime");

            //request
            var responseString = await _client.GetStringAsync(new Uri(serverStatusDtoAddress, statusPath));
            var serverStatusDto = JsonConvert.DeserializeObject<ServerStatus>(responseString);

            // On a version mismatch the user sees a hint and the application shuts down. The
            // method still returns true after that.
            if (serverStatusDto.ServiceVersion != ServerConstants.ServiceGuid)
            {
                await _metroMessageBoxService.ShowHint("服务器正在维护,请稍后再试");
                Application.Current.Shutdown();
            }

            return true;
        }

        public string Token { get; private set; }

        private void ConnectionClosed()
        {
            // The handler removes itself first, so one dropped connection gives only one notice
            // and one shutdown. Both are posted to the TaskUtility.Uits scheduler.
            _hubConnection.Closed -= ConnectionClosed;
            Task.Factory.StartNew(async () =>
            {
                await _metroMessageBoxService.ShowHint("无法与服务器建立连接，原因可能是服务器正在维护或者其他网络异常，即将退出云课堂。");
                Application.Current.Shutdown(); 
            }, System.Threading.CancellationToken.None, TaskCreationOptions.None, Client.Infrastructure.Utilities.TaskUtility.Uits);
        }

        public HttpClient GetHttpClient()
        {
            return _client;
        }

        public async Task SetTokenAndStartHubConnection(string token)
        {
            Token = token;
            var step = "";

            // step records the last point reached, so the log shows where a failure happened. Any
            // exception is logged and not rethrown, so the caller cannot tell whether the hub
            // started.
            try
            {
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                step = "Step1";
                // The handler is removed before the earlier connection is stopped, so this
                // deliberate stop does not cause a shutdown. It is added back only after Start
                // succeeds.
                _hubConnection.Closed -= ConnectionClosed;
                step = "Step2";
                _hubConnection.Stop(TimeSpan.FromSeconds(1));
                step = "Step3";
                _hubConnection.Headers["Authorization"] = string.Format("Bearer {0}", Token);
                step = "Step4";
                var longPollingTransport = new LongPollingTransport();
                step = "Step5";
                await _hubConnection.Start(longPollingTransport);

                step = "Step6";
                _hubConnection.Closed += ConnectionClosed;
            }
            catch(Exception e)
            {
                LogCls.WriteLog(LogCls.LogPath, "Client.Service.ClientTokenService.SetTokenAndStartHubConnection__________" + step + "__________" + e.Message.ToString());
            }
        }

        public void StopConnection()
        {
            // A connection stopped on purpose is not a lost one, so the handler reporting that goes first.
            _hubConnection.Closed -= ConnectionClosed;
            if(this._hubConnection.State != ConnectionState.Disconnected)
            {
                this._hubConnection.Stop();
            }
        }
		
        public async Task<IAuthorizationState> GetToken(string username, string password)
        {
            // ExchangeUserCredentialForToken is synchronous. Running it in a started task keeps
            // the awaiting caller from blocking while the token request is made, and its
            // exceptions appear at the await.
            return await Task.Factory.StartNew(() => _webServerClient.ExchangeUserCredentialForToken(username, password));
        }

        public IHubProxy GetMoocHubProxy()
        {
            return _moocHubProxy;
        }
        #endregion
    }
}
