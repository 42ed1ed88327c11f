/*
 * Drives the startup screen. When the view's load command runs, it first checks that the web API
 * service is working, then, if login info was remembered, signs in again with the saved token and
 * stores the current user, and finally navigates to the login window. A failure of the service
 * check leads to a hint message and application shutdown, while a failure of the token sign-in is
 * only collected and logged, so navigation still happens.
 */
using System;
using System.Net.Http;
using System.Windows;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.LoginPanel.Interface;
using Client.LoginPanel.Service;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using Unity;
using Model.WebApi;
using System.Threading.Tasks;
using System.Windows.Controls;
using PublishLogger;

namespace Client.LoginPanel
{
    public class WelcomeWindowViewModel : NotificationObject
    {
        #region Service


        private readonly IExceptionCollectingService _exceptionCollectingService;
        private readonly ILoginBusinessService _loginBusinessService;
        private readonly IClientUserNameTokenLoader _clientUserNameTokenLoader;
        private readonly IMetroMessageBoxService _metroMessageBoxService;
        private readonly INavigationService _navigationService;
        private readonly ILoginWebApiService _loginWebApiService;
        private readonly IClientTokenService _clientTokenService;
        #endregion

        #region Commands

        public DelegateCommand LoadedCommand { get; set; }
        #endregion


        public WelcomeWindowViewModel(IExceptionCollectingService exceptionCollectingService,
            ILoginBusinessService loginBusinessService, IClientUserNameTokenLoader clientUserNameTokenLoader,
            IMetroMessageBoxService metroMessageBoxService, INavigationService navigationService,
            ILoginWebApiService loginWebApiService, IClientTokenService clientTokenService)
        {
            #region 服务

            _exceptionCollectingService = exceptionCollectingService;
            _loginBusinessService = loginBusinessService;
            _clientUserNameTokenLoader = clientUserNameTokenLoader;
            _metroMessageBoxService = metroMessageBoxService;
            _navigationService = navigationService;
            _loginWebApiService = loginWebApiService;
            _clientTokenService = clientTokenService;
            #endregion

            // Built without a can-execute delegate, so the command is always enabled.
            LoadedCommand = new DelegateCommand(OnLoaded);
        }

        /// <summary>
        /// 从加载到退出的表现逻辑
        /// </summary>
        private async void OnLoaded()
        {
            try
            {
                // If this check throws, the steps below are skipped and the catch shows the hint
                // and shuts the application down.
                await _clientTokenService.WebApiServiceWorkingCheck();
                // A remembered login signs in again with the saved token, once the check has
                // created the HTTP client.
                if (_clientUserNameTokenLoader.IsRememberLoginInfo)
                {
                    await InitializeFromSavedToken();
                }
                Enter();
            }
            catch (Exception ex)
            {
                LogCls.WriteLog(LogCls.LogPath,"Client.LoginPanel.WelcomeWindowViewModel.OnLoaded__________" + ex.Message.ToString());
                    // Reached for any exception not handled deeper, including one from the service
                    // check.
                    ThrowError();
            }
        }

        public async void ThrowError()
        {
            // The shutdown waits for this hint to finish, so the message is shown before the
            // application closes.
            await _metroMessageBoxService.ShowHint("无法与服务器建立连接，原因可能是云课堂服务器正在维护或者网络异常，即将退出云课堂。");
            Application.Current.Shutdown();
        }


        private async void Enter()
        {
            try
            {
             // A navigation failure is only logged; the application keeps running.
             _navigationService.GoToLoginWindow();
            }
            catch (Exception ex)
            {
                LogCls.WriteLog(LogCls.LogPath, "Client.LoginPanel.WelcomeWindowViewModel.Enter__________" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// 直接免登录进入云课堂
        /// </summary>
        private async Task InitializeFromSavedToken()
        {
            try
            {
                // The saved token is applied and the hub connection started before the user-info
                // request, so that request runs after the token is set.
                await _clientTokenService.SetTokenAndStartHubConnection(_clientUserNameTokenLoader.Token);

                UserCasInfoModel user = await _loginWebApiService.GetUserInfo();
                // The view model comes from the service locator, is filled from the returned model
                // and then becomes the current user.
                UserInfoViewModel viewModel= ServiceLocator.Current.GetInstance<UserInfoViewModel>();
                viewModel.FillWithModel(user);
                _loginBusinessService.SetCurrentUser(viewModel);
            }
            catch (Exception e)
            {
                // The error is collected and logged but not rethrown, so OnLoaded still goes on to
                // Enter and the login window.
                _exceptionCollectingService.Collect(e);
                LogCls.WriteLog(LogCls.LogPath,"Client.LoginPanel.WelcomeWindowViewModel.InitializeFromSavedToken__________" + e.Message.ToString());
            }
        }




    }
}
