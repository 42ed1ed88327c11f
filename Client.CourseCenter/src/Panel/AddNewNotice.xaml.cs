/*
 * Lets the user write a notice of one of two types and send it through NoticePanelViewModel. The
 * window closes only after a successful send. The type combo box is filled when the window loads,
 * and the confirm handler turns the chosen label into a type code before passing the type and text
 * to the view model. Closing the window by any route clears the static isWindowShowing flag on
 * NoticePanelViewModel.
 */
using System;
using System.Net.NetworkInformation;
using System.Reflection.Emit;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Client.CourseCenter.Interface;
using MahApps.Metro.Controls;
using CommonServiceLocator;
using Model.WebApi;
using System.ComponentModel;
using Client.Infrastructure.ServiceInterface;
using PublishLogger;

namespace Client.CourseCenter.Panel
{
    /// <summary>
    ///     AddNewNotice.xaml 的交互逻辑
    /// </summary>
    public partial class AddNewNotice : MetroWindow
    {
        public AddNewNotice()
        {
            InitializeComponent();
            Loaded += AddNewNotice_Loaded;
            Closing += AddNewNotice_Closing;
        }

        private void AddNewNotice_Loaded(object sender, RoutedEventArgs e)
        {
            cmbNoticeType.Items.Add("系统消息");
            cmbNoticeType.Items.Add("紧急消息");
            // Selecting the first item up front keeps SelectedItem non-null, which the confirm
            // handler relies on when it calls ToString.
            cmbNoticeType.SelectedIndex = 0;
        }

        private void AddNewNotice_Closing(object sender, CancelEventArgs e)
        {
            // Runs on every close, whether it comes from Cancel, a successful send or the title
            // bar.
            NoticePanelViewModel.isWindowShowing = false;
        }

        private async void EnSure_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.txtNoticeContent.Text)) return;

            var type = cmbNoticeType.SelectedItem.ToString();
            // The first item gives "1" and the second item gives "11".
            type = type == "系统消息" ? "1" : "11";
            var content = this.txtNoticeContent.Text;
            // Sent off the UI thread, so a slow notice server does not freeze the window. A failed
            // send is reported and logged, and the window stays open with its text.
            try
            {
                await Task.Factory.StartNew(() => NoticePanelViewModel.AddNotice(type, content));
            }
            catch (Exception ex)
            {
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("发布通知时发生错误");
                LogCls.WriteLog(LogCls.LogPath, "<AddNewNotice.EnSure_Click>__________" + ex.Message.ToString());
                return;
            }
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
