/*
 * Backs the change-password dialog. The OK command checks the two new-password entries for length,
 * allowed characters and equality, and writes any problem to MessagePs while the dialog stays
 * open. Only when every check passes does it hide the dialog and send the original and new
 * password through the login web API service. On success it shows a confirmation, clears the
 * remembered-login flag and navigates to the login window. Any exception is logged under its own
 * tag and reported in a separate failure message box, because the dialog may already be closed by
 * then.
 */
using System;
using System.Linq;
using System.Windows;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.LoginPanel.Interface;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Commands;
using PublishLogger;

namespace Client.LoginPanel
{
    public class PasswordModificationMessageBoxViewModel : DialogViewModelBase
    {

        private readonly INavigationService _navigationService;
        private readonly IClientUserNameTokenLoader _clientUserNameTokenLoader;
        private readonly ILoginWebApiService _loginWebApiService;
        private string _oldPasswordWrongMsg;
        private string _originalPassword;
        
        private string _newPassword1;
        private string _newPassword2;
        public string OldPasswordWrongMsg
        {
            get { return _oldPasswordWrongMsg; }
            set
            {
                // Equal values return early, so no PropertyChanged is raised; the three password
                // setters below raise it even when the value is unchanged.
                if (value == _oldPasswordWrongMsg) return;
                _oldPasswordWrongMsg = value;
                RaisePropertyChanged(() => OldPasswordWrongMsg);
            }
        }
        

        public string OriginalPassword
        {
            get { return _originalPassword; }
            set
            {
                _originalPassword = value;
                RaisePropertyChanged(() => OriginalPassword);
            }
        }

        public string NewPassword1
        {
            get { return _newPassword1; }
            set
            {
                _newPassword1 = value;
                RaisePropertyChanged(() => NewPassword1);
            }
        }

        public string NewPassword2
        {
            get { return _newPassword2; }
            set
            {
                _newPassword2 = value;
                RaisePropertyChanged(() => NewPassword2);
            }
        }

        //校验密码中包含内容
        public string ValidPassword = "_0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";


        private string _messagePs;
        public PasswordModificationMessageBoxViewModel(INavigationService navigationService,
            IClientUserNameTokenLoader clientUserNameTokenLoader, ILoginWebApiService loginWebApiService)
        {
            _navigationService = navigationService;
            _clientUserNameTokenLoader = clientUserNameTokenLoader;
            _loginWebApiService = loginWebApiService;
            // Both commands are built without a CanExecute, so OK is always enabled and all
            // validation happens inside MessageBoxOk.
            MessageBoxOkCommand = new DelegateCommand(MessageBoxOk);
            MessageBoxCancelCommand = new DelegateCommand(MessageBoxCancel);
        }

        private void MessageBoxCancel()
        {
            // Not awaited, so Cancel returns at once while the dialog hides.
            DialogManager.HideMetroDialogAsync((MetroWindow)Application.Current.MainWindow, HostDialog);
        }
        /// <summary>
        /// Set from NewPassword1 only after validation passes, and this is the value sent to the
        /// service.
        /// </summary>
        public string NewPassword { get; set; }

        public string MessagePs
        {
            get { return _messagePs; }
            set
            {
                if (value == _messagePs) return;
                _messagePs = value;
                RaisePropertyChanged(() => MessagePs);
            }
        }
        private async void MessageBoxOk()
        {
            try
            {
                // Both messages are cleared first so that text from an earlier attempt does not
                // remain.
                OldPasswordWrongMsg = "";
                MessagePs = "";
                // Length 5 to 16, as the message below quotes it.
                if (NewPassword1.Length < 5 || NewPassword2.Length < 5)
                {
                    MessagePs = "新密码太短";
                    return;
                }
                // Checked after the minimum: 17 characters passes the first check and stops here.
                if (NewPassword1.Length > 16 || NewPassword2.Length > 16)
                {
                    MessagePs = "新密码太长";
                    return;
                }
                // Each character must appear in ValidPassword: "abc-12" fails on '-', while
                // "abc_12" passes.
                if (NewPassword1.Any(IsInvalidCharInNewPassword1) || NewPassword2.Any(IsInvalidCharInNewPassword2))
                {
                    MessagePs = "新密码中包含非法字符，密码长度为5-16，只可包含数字字母及下划线如“abc_123”";
                    return;
                }
                // Compared only after both entries passed the same checks, so this message means
                // each entry was acceptable on its own.
                if (NewPassword1 != NewPassword2)
                {
                    MessagePs = "两次输入的新密码不一致";
                    return;
                }
                // The dialog closes before the service call, so later failures cannot use
                // MessagePs and go to a message box instead.
                await DialogManager.HideMetroDialogAsync((MetroWindow) Application.Current.MainWindow, HostDialog);
                
                NewPassword = NewPassword1;
                try
                {
                    // OriginalPassword is not checked locally, so the service decides whether it
                    // is correct; an exception from this call goes to the inner catch.
                    await _loginWebApiService.ModifyPassword(OriginalPassword, NewPassword);
                    await DialogManager.ShowMessageAsync((MetroWindow) Application.Current.MainWindow, "成功",
                        "密码修改成功，请重新登录并牢记您的新密码。\r\n即将返回登陆界面，请使用新密码登录。");
                    // Cleared before navigating, so saved login info is not reused and the user
                    // must sign in with the new password.
                    _clientUserNameTokenLoader.IsRememberLoginInfo = false;
                    _navigationService.GoToLoginWindow();
                }
                catch (Exception ex)
                {
                    // The -01 tag marks a failure in the service call or the steps after it; -02
                    // below marks one in the checks or the hide, such as a null entry.
                    LogCls.WriteLog(LogCls.LogPath, "Client.LoginPanel.PasswordModificationMessageBoxViewModel.MessageBoxOk-01__________" + ex.Message.ToString());
                    ThrowError();
                }
            }
            catch (Exception ex)
            {
                LogCls.WriteLog(LogCls.LogPath, "Client.LoginPanel.PasswordModificationMessageBoxViewModel.MessageBoxOk-02__________" + ex.Message.ToString());
                ThrowError();
            }
        }


        /// <summary>
        /// Declared async void, so callers cannot await it and MessageBoxOk returns before this
        /// message box is dismissed.
        /// </summary>
        private static async void ThrowError()
        {
            await DialogManager.ShowMessageAsync((MetroWindow) Application.Current.MainWindow, "失败", "密码修改失败，请重试");
        }

        private bool IsInvalidCharInNewPassword1(char t)
        {
            return !ValidPassword.Contains(t);
        }
        /// <summary>
        /// Uses the same ValidPassword set as the helper above and returns true for any character
        /// not in it.
        /// </summary>
        private bool IsInvalidCharInNewPassword2(char t)
        {
            return !ValidPassword.Contains(t);
        }
    }
}
