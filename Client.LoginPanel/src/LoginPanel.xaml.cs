/*
 * Code-behind for the user name and password login view. It receives its view model through the
 * constructor, sets it as DataContext, and runs its OnLoadedCommand whenever the control loads.
 */
using System.Windows.Controls;
using Client.LoginPanel.Interface;

namespace Client.LoginPanel
{
    /// <summary>
    /// LoginPanel.xaml 的交互逻辑：用户名密码登录
    /// </summary>
    public partial class LoginPanel : UserControl, ILoginPanel
    {
        public LoginPanel(LoginPanelViewModel loginPanelViewModel)
        {
            InitializeComponent();
            DataContext = loginPanelViewModel;
            Loaded += (sender, e) => loginPanelViewModel.OnLoadedCommand.Execute();
        }
    }
}
