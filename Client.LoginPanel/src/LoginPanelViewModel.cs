/*
 * View model for the login panel. It loads the available reigns, tracks which one the user picked,
 * signs the user in, and then navigates the main region to the content panel. Most state lives in
 * the injected login business service: selected and current reign, typed credentials, and the
 * current user. The view model mirrors that state to the view by raising property notifications
 * whenever the service fires its events. Login runs in a fixed order: fetch a token, start the hub
 * connection with it, fetch user info, then store the user and save the client info.
 */
using System;
using System.Windows;
using Client.Infrastructure;
using Client.Infrastructure.Configurations;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewInterface;
using Client.Infrastructure.ViewModel;
using Client.LoginPanel.Interface;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Model.WebApi;
using Client.LoginPanel.View;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommonServiceLocator;
using System.Linq;
namespace Client.LoginPanel
{
    /// <summary>
    /// Implements INavigationAware so Prism calls OnNavigatedTo each time the panel is shown, and
    /// the panel can switch between auto and manual login mode.
    /// </summary>
    public class LoginPanelViewModel : NotificationObject, INavigationAware
    {
        private readonly IReignWebService _reignWebService;
        private readonly ILoginWebApiService _loginWebApiService;
        private readonly IClientTokenService _clientTokenService;
        private readonly LoginPanelMessageBoxService _loginPanelMessageBoxService;
        private readonly ILoginBusinessService _loginBusinessService;
        private readonly IClientUserNameTokenLoader _clientUserNameTokenLoader;
        private readonly IRegionManager _regionManager;
        private readonly IMetroMessageBoxService _metroMessageBoxService;
        public DelegateCommand LoginCommand { get; set; }
        public DelegateCommand SwitchToManualModeCommand { get; set; }
        public DelegateCommand EnterCommand { get; set; }

        /// <summary>
        /// True only while TryLogin is between its input check and its finally block, so
        /// overlapping clicks cannot start two logins at once.
        /// </summary>
        private bool _loginlock;

        public LoginPanelViewModel(IClientConfigurationContainer clientConfigurationContainer, IExceptionCollectingService exceptionCollectingService, IReignWebService reignWebService, IEventAggregator eventAggregator, ILoginWebApiService loginWebApiService, IClientTokenService clientTokenService, LoginPanelMessageBoxService loginPanelMessageBoxService, ILoginBusinessService loginBusinessService, IClientUserNameTokenLoader clientUserNameTokenLoader, IRegionManager regionManager, IMetroMessageBoxService metroMessageBoxService)
        {
            _exceptionCollectingService = exceptionCollectingService;
            _reignWebService = reignWebService;
            _loginWebApiService = loginWebApiService;
            _clientTokenService = clientTokenService;
            _loginPanelMessageBoxService = loginPanelMessageBoxService;
            _loginBusinessService = loginBusinessService;
            _clientUserNameTokenLoader = clientUserNameTokenLoader;
            _regionManager = regionManager;
            _metroMessageBoxService = metroMessageBoxService;
            // Picking a reign elsewhere in the app arrives through this aggregator event and opens
            // the login side for that reign.
            eventAggregator.GetEvent<SelectedReignChangedEvent>().Subscribe(OnCurrentReignSelected);

            LoginCommand = new DelegateCommand(Login);
            OnLoadedCommand = new DelegateCommand(Onloaded);
            ModifyPasswordCommand = new DelegateCommand(ModifyPassword);
            SwitchToManualModeCommand = new DelegateCommand(SwitchUser);
            EnterCommand = new DelegateCommand(TryGotoNextView);
            BackToReignCommand = new DelegateCommand(BackToReign);
            ShowInfoCommand = new DelegateCommand(ShowInfo);
            RegisterCommand = new DelegateCommand(Register);
            SubTitle = clientConfigurationContainer.SubTitle;

            // These handlers are how changes made inside the business service reach the bindings.
            // The SelectedReign and CurrentReign setters raise no notification themselves and rely
            // on these events.
            _loginBusinessService.NewUserLogIn += LogInBusinessServiceNewUserLogIn;
            _loginBusinessService.UserLogOut += LogInBusinessServiceUserLogOut;
            _loginBusinessService.CurrentReignChanged += _loginBusinessService_CurrentReignChanged;
            _loginBusinessService.SelectedReignChanged += _loginBusinessService_SelectedReignChangedd;
        }

        private async void Register()
        {
            // When the selected reign forbids registration, only a hint is shown; otherwise the
            // registration dialog opens for that reign's model.
            if (!SelectedReign.Model.AllowRegister)
            {
                await _metroMessageBoxService.ShowHint("这个板块不允许注册新用户");
            }
            else
            {
                _loginPanelMessageBoxService.ShowRegisration(SelectedReign.Model);
            }
        }

        private void ShowInfo()
        {
            _loginPanelMessageBoxService.ShowInfoSubmition(SelectedReign.Model);
        }

        private void _loginBusinessService_SelectedReignChangedd(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => SelectedReign);
        }

        private void _loginBusinessService_CurrentReignChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => CurrentReign);
        }
        /// <summary>
        /// Setting SelectedReign writes through to the business service. It also stores the reign
        /// id as a string in the static SelectItem.theCurrentItem, which other code can read.
        /// </summary>
        private void OnCurrentReignSelected(ReignViewModel reign)
        {
            SelectedReign = reign;
            LoginSideVisiblity = true;
            Client.Infrastructure.SelectItem.theCurrentItem = SelectedReign.Model.ReignId.ToString();
        }
        private void BackToReign()
        {
            LoginSideVisiblity = false;
        }
        private void SwitchUser()
        {
            SwitchToManualMode();
        }
        /// <summary>
        /// UserControlPanelVisibility is derived from ClientUser, so both are re-raised together
        /// whenever the current user changes.
        /// </summary>
        private void LogInBusinessServiceUserLogOut(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => UserControlPanelVisibility);
            RaisePropertyChanged(() => ClientUser);
            SwitchToManualMode();
        }

        private void LogInBusinessServiceNewUserLogIn(object sender, EventArgs e)
        {

            RaisePropertyChanged(() => UserControlPanelVisibility);
            RaisePropertyChanged(() => ClientUser);
            SwitchToAutoMode();
        }

        /// <summary>
        /// AutoLoginVisibility and ManualLoginVisibility are plain auto-properties, so both are
        /// assigned first and notifications are raised by hand. The two flags are always set as
        /// opposites.
        /// </summary>
        private void SwitchToManualMode()
        {
            AutoLoginVisibility = false;
            ManualLoginVisibility = true;
            RaisePropertyChanged(() => AutoLoginVisibility);
            RaisePropertyChanged(() => ManualLoginVisibility);
        }
        private void SwitchToAutoMode()
        {
            AutoLoginVisibility = true;
            ManualLoginVisibility = false;
            RaisePropertyChanged(() => AutoLoginVisibility);
            RaisePropertyChanged(() => ManualLoginVisibility);
        }

        
        /// <summary>
        /// Both the dialog and its view model are resolved from the container, wired together, and
        /// shown on the main window. This relies on the main window being a MetroWindow, or the
        /// cast throws.
        /// </summary>
        private async void ModifyPassword()
        {
            var dialog = ServiceLocator.Current.GetInstance<PasswordModificationMessageBox>();
            var viewModel = ServiceLocator.Current.GetInstance<PasswordModificationMessageBoxViewModel>();
            var metroDialog = _metroMessageBoxService.WireUpDialogMessgaBox(dialog, viewModel);
            metroDialog.Title = "修改密码";
            await ((MetroWindow)System.Windows.Application.Current.MainWindow).ShowMetroDialogAsync(metroDialog);
        }

        /// <summary>
        /// Success hides the progress dialog that TryLogin opened, then navigates. Any false
        /// result, including empty input or a login already running, drops back to manual mode.
        /// </summary>
        public async void Login()
        {
            if (await TryLogin())
            {
                await _metroMessageBoxService.HideProgressDialog();
                TryGotoNextView();
            }
            else
            {
                SwitchToManualMode();
            }
        }

        /// <summary>
        /// Returns false without throwing in every failure case. Blank input and a held lock return
        /// before the progress dialog is shown, while exceptions after it go through LoginFailed.
        /// </summary>
        public async Task<bool> TryLogin()
        {
            if (UserNameAndPasswordCheck())
            {
                await ((MetroWindow)System.Windows.Application.Current.MainWindow).ShowMessageAsync("输入错误", "用户名和密码不能为空", MessageDialogStyle.Affirmative);
                return false;
            }
           
            // A login already running holds the lock, so a second click returns at once.
            if (_loginlock)
            {
                return false;
            }
            _loginlock = true;
            // step records the last stage reached, so the log line names the call that threw. For
            // example, if GetUserInfo fails, the message carries "Step4".
            String step = "";
            try
            {
                await _metroMessageBoxService.ShowProgressDialog("正在登陆……");
                step = "Step1";
                var authState = await _clientTokenService.GetToken(InputUserName, InputPassword);

                step = "Step2";
                var accessToken = authState.AccessToken;
                step = "Step3";
                // The hub connection is started with the token before any web API call that
                // follows.
                await _clientTokenService.SetTokenAndStartHubConnection(accessToken);
               
                step = "Step4";
                var userCasInfo = await _loginWebApiService.GetUserInfo();
                step = "Step5";
                var currentUser = ServiceLocator.Current.GetInstance<UserInfoViewModel>();
                step = "Step6";
                currentUser.FillWithModel(userCasInfo);

                step = "Step7";
                _loginBusinessService.SetCurrentUser(currentUser);

                // The saved string joins name and password with pipes. For user "a" and password
                // "b" it becomes "a|b|IDPSW|".
                String userNameWithPassword = InputUserName + "|" + InputPassword + "|IDPSW|";

                // Clipboard errors are swallowed so they cannot turn an otherwise completed login
                // into a failure.
                try
                {
                    System.Windows.Clipboard.SetText(InputUserName + "||" + "IDPSW|");
                    
                }
                catch
                {

                }

                _clientUserNameTokenLoader.SaveClientInfo(IsRememberUsernameAndPasswordChecked, userNameWithPassword, accessToken);

                loginTimes = 0;
                return true;
            }
            catch (Exception e)
            {
                // LoginFailed is async void and not awaited. It hides the progress dialog and
                // shows the hint while this method logs and returns false.
                _exceptionCollectingService.Collect(e);
                LoginFailed();
                PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "Client.LoginPanel.LoginPanelViewModel.TryLogin__________" + step + e.Message.ToString());
                return false;
            }
            finally
            {
                // Runs on success and on exception alike, so a thrown call never leaves the lock
                // held.
                _loginlock = false;
            }
        }

        private bool InfoSubmitedCheck(UserCasInfoModel user)
        {
            return SelectedReign.Model.UserSubmitProperties.Any(property =>
            {
                if (user.UserAddionalInfo == null)
                {
                    user.UserAddionalInfo = new UserSakaiInfoModel();
                }
                Type type = typeof(UserSakaiInfoModel);
                var prop = type.GetProperty(property);
                var value = prop.GetValue(user.UserAddionalInfo, null);
                return value == null;
            });
        }

        /// <summary>
        /// The navigation target is the full type name of the resolved content panel, used as a
        /// relative URI into the main region.
        /// </summary>
        private async void TryGotoNextView()
        {
            var contentPanel = ServiceLocator.Current.GetInstance<IContentPanel>();
            var navigateInfo = contentPanel.GetType().FullName;

            // The teacher client always navigates. Other clients are blocked only when the reign
            // disallows registration and at least one rule delegate returns false. When
            // registration is allowed, the rules are not evaluated at all.
            if (Client.Infrastructure.Configurations.AppConfigurationManager.App == AppEnum.TeacherClient)
            {
                _regionManager.Regions[RegionNames.MainRegion].RequestNavigate(new System.Uri(navigateInfo, System.UriKind.Relative));
            }
            else
            {
                if (!SelectedReign.Model.AllowRegister && !contentPanel.Rules.All(rl => rl()))
                {
                    await _metroMessageBoxService.ShowHint("您不能进入该部分");
                }
                else
                {
                    _regionManager.Regions[RegionNames.MainRegion].RequestNavigate(new System.Uri(navigateInfo, System.UriKind.Relative));
                }
            }
        }

        private void PopUpInfoSubmitionWindow()
        {
            _loginPanelMessageBoxService.ShowInfoSubmition(SelectedReign.Model);
        }

        private async void LoginFailed()
        {
            await _metroMessageBoxService.HideProgressDialog();
            await _metroMessageBoxService.ShowHint("登录失败：\r\n1 初始用户名与密码是相同的。\r\n2 学生首次登陆就无法登陆，可能是您的选课信息还没有录入本系统。\r\n3 教师首次登陆就无法登陆，可能是您的开课信息还没有录入本系统。\r\n4 助教用户名是一卡通号前加上zj，初始密码也是一卡通号前加zj。\r\n5 请更新至云课堂最新版本使用。");
        }


        /// <summary>
        /// Passed to SaveClientInfo after a successful login, alongside the credential string and
        /// token.
        /// </summary>
        public bool IsRememberUsernameAndPasswordChecked
        {
            get { return _isRememberUsernameAndPasswordChecked; }
            set
            {
                _isRememberUsernameAndPasswordChecked = value;
                RaisePropertyChanged(() => IsRememberUsernameAndPasswordChecked);
            }
        }

        /// <summary>
        /// Set once in the constructor from configuration. The setter raises no notification, so
        /// later changes would not reach the view.
        /// </summary>
        public string SubTitle
        {
            get
            {
                return _clientSubTitle;
            }

            set
            {
                _clientSubTitle = value;
            }
        }

        private string _clientAnnouncement;
        private bool _isRememberUsernameAndPasswordChecked;
        /// <summary>
        /// The equality guard skips notification when the same text is assigned again.
        /// </summary>
        public string ClientAnnouncement
        {
            get { return _clientAnnouncement; }
            set
            {
                if (value == _clientAnnouncement)
                {
                    return;
                }
                _clientAnnouncement = value;
                RaisePropertyChanged(() => ClientAnnouncement);
            }
        }

        /// <summary>
        /// Returns the service's own collection, so GetReigns clearing it and adding to Reigns both
        /// act on one shared list.
        /// </summary>
        public ObservableCollection<ReignViewModel> Reigns
        {
            get
            {
                return _loginBusinessService.Reigns;
            }
        }

        /// <summary>
        /// A pass-through to the business service. Bindings refresh through
        /// _loginBusinessService_CurrentReignChanged, not through this setter.
        /// </summary>
        public ReignViewModel CurrentReign
        {
            get { return _loginBusinessService.CurrentRegin; }
            set
            {
                _loginBusinessService.CurrentRegin = value;
            }
        }

        public ReignViewModel SelectedReign
        {
            get
            {
                return _loginBusinessService.SelectedReign;
            }
            set
            {
                _loginBusinessService.SelectedReign = value;
            }
        }


        public UserInfoViewModel ClientUser
        {
            get
            {
                return _loginBusinessService.CurrentUser;
            }
        }

        /// <summary>
        /// True once the business service holds a current user and false after it is cleared.
        /// </summary>
        public bool UserControlPanelVisibility
        {
            get
            {
                return ClientUser != null;
            }
        }


        private bool _loginSideVisiblity;
        private string _panelUserName;
        private string _panelPassword;
        private readonly IExceptionCollectingService _exceptionCollectingService;
        private int loginTimes = 0;

        /// <summary>
        /// The bound property for the name box. Every distinct value is copied into InputUserName,
        /// which is what TryLogin validates and sends.
        /// </summary>
        public string PanelUserName
        {
            get
            {
                return _panelUserName;
            }
            set
            {
                if (value == _panelUserName)
                {
                    return;
                }
                _panelUserName = value;
                RaisePropertyChanged(() => PanelUserName);
                //this call is essential to keep indirectly-binding-related properties consist with each other.
                this.InputUserName = this.PanelUserName;
            }
        }

        /// <summary>
        /// Works the same as PanelUserName. The value is forwarded to InputPassword in the business
        /// service.
        /// </summary>
        public string PanelPassword
        {
            get
            {
                return _panelPassword;
            }
            set
            {
                if (value == _panelPassword)
                {
                    return;
                }
                _panelPassword = value;
                RaisePropertyChanged(() => PanelPassword);
                //this call is essential to keep indirectly-binding-related properties consist with each other.
                this.InputPassword = this.PanelPassword;
            }
        }

        /// <summary>
        /// Backed by the business service rather than a field, so the typed credentials persist in
        /// that service.
        /// </summary>
        protected string InputUserName
        {

            get { return _loginBusinessService.InputUserName; }
            set { _loginBusinessService.InputUserName = value; }
        }

        protected string InputPassword
        {
            get { return _loginBusinessService.InputPassword; }
            set { _loginBusinessService.InputPassword = value; }
        }

        public string OnlineUserString { get; set; }
        public DelegateCommand ModifyPasswordCommand { get; set; }
        public DelegateCommand OnLoadedCommand { get; set; }
        public DelegateCommand BackToReignCommand { get; set; }
        private string _clientSubTitle;

        public bool AutoLoginVisibility { get; set; }

        public bool ManualLoginVisibility { get; set; }

        public DelegateCommand ShowInfoCommand { get; set; }

        public DelegateCommand RegisterCommand { get; set; }

        /// <summary>
        /// True after a reign is selected and false after BackToReign, switching the panel between
        /// the reign list and the login form.
        /// </summary>
        public bool LoginSideVisiblity
        {
            get { return _loginSideVisiblity; }
            set
            {
                _loginSideVisiblity = value;
                RaisePropertyChanged(() => LoginSideVisiblity);
            }
        }

        /// <summary>
        /// Runs when the view loads and rebuilds the reign list from the web service.
        /// </summary>
        private void Onloaded()
        {
            GetReigns();
            UpdateOnlineUserTotal();
            UpdateClientAnnouncement();
        }

        /// <summary>
        /// Clearing first keeps a reload from duplicating entries. Each returned model is wrapped
        /// in a fresh container-resolved ReignViewModel.
        /// </summary>
        private void GetReigns()
        {
            _loginBusinessService.Reigns.Clear();
            var reigns = _reignWebService.GetReigns();
            foreach (var reign in reigns)
            {
                var reignViewModel = ServiceLocator.Current.GetInstance<ReignViewModel>();
                reignViewModel.FillWithModel(reign);
                Reigns.Add(reignViewModel);
            }
        }




        private async void UpdateOnlineUserTotal()
        {
        }

        private async void UpdateClientAnnouncement()
        {
        }

        /// <summary>
        /// Returns true when input is invalid, meaning a null, empty or whitespace-only value for
        /// either field. For example, a password of "  " trims to "" and fails the check.
        /// </summary>
        private bool UserNameAndPasswordCheck()
        {
            return string.IsNullOrEmpty(InputUserName) || string.IsNullOrEmpty(InputPassword) || string.IsNullOrEmpty(InputUserName.Trim()) || string.IsNullOrEmpty(InputPassword.Trim());
        }


        /// <summary>
        /// Picks the mode from whether a user is already signed in. A returning visit with a
        /// current user shows the auto-login view, and one without a user shows the manual form.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (_loginBusinessService.CurrentUser == null)
            {
                SwitchToManualMode();
            }
            else
            {
                SwitchToAutoMode();
            }
        }

        /// <summary>
        /// Returning true makes Prism reuse this existing instance for every navigation request to
        /// the view, so its state survives navigation.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
