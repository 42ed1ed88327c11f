using System;
using System.Collections.ObjectModel;
using Client.Infrastructure.ViewModel;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 登录状态：当前用户、教学域和输入的用户名密码
    /// </summary>
    public interface ILoginBusinessService
    {
        UserInfoViewModel CurrentUser { get; }
        void SetCurrentUser(UserInfoViewModel user);
        ReignViewModel CurrentRegin { get; set; }
        ReignViewModel SelectedReign { get; set; }
        ObservableCollection<ReignViewModel> Reigns { get; }
        string InputUserName { get; set; }
        string InputPassword { get; set; }
        event EventHandler NewUserLogIn;
        event EventHandler UserLogOut;
        event EventHandler CurrentReignChanged;
        event EventHandler SelectedReignChanged;
    }
}
