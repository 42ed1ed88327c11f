/*
 * Sends the registration Model to the web API after OK and shows one hint for the outcome. The
 * constructor creates the Model empty and the dialog's view fills it before OK. OnMessageBoxOk
 * hides the dialog, then records whether registration failed because the user exists or for
 * another reason, and shows the matching hint.
 */
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.LoginPanel.Interface;
using Client.LoginPanel.Service;
using Microsoft.Practices.Prism.Commands;
using Model.WebApi;
using PublishLogger;
using System.Text.RegularExpressions;

namespace Client.LoginPanel
{
    public class UserRegisterationMessageBoxViewModel : DialogViewModelBase
    {
        #region Fields
        private readonly ILoginWebApiService _loginWebApiService;
        private readonly IMetroMessageBoxService _metroMessageBoxService;

        #endregion

        #region Properties
        public UserRegistrationModel Model { get; set; }
        public Regex EmailRegx = new Regex(@"[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?");//邮件验证

        #endregion

        #region Constructor

        public UserRegisterationMessageBoxViewModel(ILoginWebApiService loginWebApiService, IMetroMessageBoxService metroMessageBoxService)
        {
            _loginWebApiService = loginWebApiService;
            _metroMessageBoxService = metroMessageBoxService;
            Model = new UserRegistrationModel();

        }
        #endregion

        public override async void OnMessageBoxOk()
        {
            await HideDialog();
            var isExist = false;
            var isError = false;
            try
            {
                // The user-existed catch has to stay before the general one, because C# rejects a
                // general catch placed ahead of a more specific one. That order is also what
                // routes this case to its own hint.
                await _loginWebApiService.Register(Model);
            }
            catch (Client.LoginPanel.Service.LoginWebApiService.UserExistedException)
            {
                isExist = true;

                LogCls.WriteLog(LogCls.LogPath, "Client.LoginPanel.UserRegisterationMessageBoxViewModel.OnMessageBoxOk-01__________");
            }
            catch (System.Exception ex)
            {
                isError = true;

                LogCls.WriteLog(LogCls.LogPath, "Client.LoginPanel.UserRegisterationMessageBoxViewModel.OnMessageBoxOk-02__________" + ex.Message);
            }

            // The hint is chosen only after both flags are settled, so exactly one hint shows. A
            // failure while showing it is only logged, since this async void handler has no caller
            // to pass it to.
            try
            {
                if (isExist)
                {
                    await _metroMessageBoxService.ShowHint("该用户名已存在");
                }
                else if (isError)
                {
                    await _metroMessageBoxService.ShowHint("注册时发生了错误");
                }
                else
                {
                    await _metroMessageBoxService.ShowHint("注册成功，请用Email及密码登录");
                }
            }
            catch (System.Exception ex)
            {
                LogCls.WriteLog(LogCls.LogPath, "Client.LoginPanel.UserRegisterationMessageBoxViewModel.OnMessageBoxOk-03__________" + ex.Message);
            }
        }
    }
}
