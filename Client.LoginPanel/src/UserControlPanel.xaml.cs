/*
 * Hosts the login panel and binds it to the LoginPanelViewModel passed to its constructor.
 */
using System.Windows.Controls;

namespace Client.LoginPanel
{
    /// <summary>
    ///     UserControlPanel.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlPanel : UserControl
    {
        public UserControlPanel(LoginPanelViewModel loginPanelViewModel)
        {
            InitializeComponent();
            DataContext = loginPanelViewModel;
        }
    }
}
