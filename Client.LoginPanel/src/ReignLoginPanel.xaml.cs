/*
 * Wired the same way as the plain login panel, with the same view model type. The view model
 * becomes DataContext, and its OnLoadedCommand runs on every Loaded event.
 */
using System.Windows.Controls;
using Client.LoginPanel.Interface;

namespace Client.LoginPanel
{
    /// <summary>
    /// ReignLoginPanel.xaml 的交互逻辑：先选择教学领域，再登录
    /// </summary>
    public partial class ReignLoginPanel : UserControl, ILoginPanel
    {
        public ReignLoginPanel(LoginPanelViewModel loginPanelViewModel)
        {
            InitializeComponent();
            DataContext = loginPanelViewModel;
            Loaded += (sender, e) => loginPanelViewModel.OnLoadedCommand.Execute();
        }
    }
}
