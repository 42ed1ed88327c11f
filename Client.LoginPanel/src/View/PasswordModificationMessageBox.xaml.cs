/*
 * The code-behind only loads the XAML and sets no DataContext, so the control takes the data
 * context it inherits from its host.
 */
using System.Windows.Controls;

namespace Client.LoginPanel.View
{
    /// <summary>
    /// PasswordModificationMessageBox.xaml 的交互逻辑：修改密码
    /// </summary>
    public partial class PasswordModificationMessageBox : UserControl
    {
        public PasswordModificationMessageBox()
        {
            InitializeComponent();
        }
    }
}
