/*
 * A login form view that, once it has loaded, fills in the user name and password from clipboard
 * text carrying the |IDPSW| marker. It also copies the password box content into the view model on
 * text input.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PublishLogger;

namespace Client.LoginPanel
{
    /// <summary>
    /// UnPwdControl.xaml 的交互逻辑
    /// </summary>
    public partial class UnPwdControl : UserControl
    {
        public UnPwdControl()
        {
            InitializeComponent();
            Loaded += UnPwdControl_Loaded;
        }

        private void UnPwdControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                string text = Clipboard.GetText();
                // "|IDPSW|user|pass" becomes "user|pass" and splits into the name and password;
                // text with no second part makes the index throw, and the catch logs it.
                if (text.Contains("|IDPSW|"))
                {
                    text = text.Replace("|IDPSW|", "");
                    string[] textarray = text.Split(new char[] { '|' });
                    UserNameBox.Text = textarray[0];
                    PasswordBox.Password = textarray[1];
                }
            }
            catch (Exception Ex)
            {
                LogCls.WriteLog(LogCls.LogPath, " Client.LoginPanel.UnPwdControl.UnPwdControl_Loaded__________" + Ex.Message.ToString());
            }
        }

        /// <summary>
        /// The cast requires DataContext to be a LoginPanelViewModel.
        /// </summary>
        private void PasswordBox_OnTextInput(object sender, RoutedEventArgs e)
        {
            ((LoginPanelViewModel)DataContext).PanelPassword = PasswordBox.Password;
        }
    }
}
