/*
 * Checks the registration form when OK is pressed by mouse or by key. The fields are copied into
 * the view model's Model only when every check passes. Otherwise an error is shown and the event
 * is marked handled, so the press goes no further.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace Client.LoginPanel
{
    /// <summary>
    /// UserRegisterationMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class UserRegisterationMessageBox : UserControl
    {
        /// <summary>
        /// Anchored with ^ and $ and case-insensitive, so the whole text has to take the address
        /// form, not just part of it.
        /// </summary>
        public Regex EmailRegx = new Regex(@"^[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?$", RegexOptions.IgnoreCase);//邮件验证\

        public UserRegisterationMessageBox()
        {
            InitializeComponent();
        }

        private void OkButton_OnPreviewMouseDown(object sender, RoutedEventArgs e)
        {
            // All four checks always run, and a later failure overwrites the message. With a bad
            // email and mismatched passwords, for example, the mismatch message is what shows.
            if (!EmailRegx.IsMatch(Email.Text))
            {
                ErrorMessage.Text = "Email格式错误";
                e.Handled = true;
            }

            if (string.IsNullOrEmpty(Name.Text))
            {
                ErrorMessage.Text = "姓名没有填写";
                e.Handled = true;
            }

            if (Password1.Password.Trim().Length < 6 || Password2.Password.Trim().Length < 6)
            {
                ErrorMessage.Text = "密码太短";
                e.Handled = true;
            }

            // This compares the untrimmed text, while the length check and the stored value both
            // use trimmed text. "abc123 " and "abc123" pass the length check but fail here.
            if (Password1.Password != Password2.Password)
            {
                ErrorMessage.Text = "两次输入密码不符";
                e.Handled = true;
            }

            if (e.Handled)
            {
                return;
            }

            ViewModel.Model.UserName = Email.Text;
            ViewModel.Model.RealName = Name.Text;
            ViewModel.Model.Password = Password1.Password.Trim();

            ErrorMessage.Text = "";
        }

        /// <summary>
        /// Enter and Space press the focused button without a mouse down, so they pass the same
        /// checks first.
        /// </summary>
        private void OkButton_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Space)
            {
                OkButton_OnPreviewMouseDown(sender, e);
            }
        }

        public UserRegisterationMessageBoxViewModel ViewModel
        {
            get { return DataContext as UserRegisterationMessageBoxViewModel; }
        }
    }
}
