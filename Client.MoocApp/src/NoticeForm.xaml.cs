/*
 * A popup window for an important notice: GetNotices chooses the text and SetNotice displays it.
 * MoocShell calls GetNotices on a worker thread, so it touches no UI, while SetNotice runs on the
 * UI thread after the form is shown.
 */
using System.Collections.ObjectModel;
using Client.CourseCenter.Panel;
using Microsoft.Practices.Prism.Regions;
using Model;
using PublishLogger;

namespace Client.MoocApp
{
    /// <summary>
    /// Interaction logic for NoticeForm.xaml
    /// </summary>
    public partial class NoticeForm
    {
        public NoticeForm()
        {
            InitializeComponent();
        }

        public void SetNotice(string content)
        {
            // The leading newline makes the notice start on the text box's second line.
            txtNotice.Text = "\n";
            txtNotice.Text += content;
        }

        /// <summary>
        /// 获得弹窗公告
        /// </summary>
        /// <returns></returns>
        public static string GetNotices()
        {
            var content = string.Empty;
            ObservableCollection<NoticeModel> notices = NoticePanelViewModel.GetImportantNotices();
            // Only the first notice with MessageSource "11" is used. If there is none, or the list
            // is empty, the empty string makes MoocShell skip the form.
            foreach (var n in notices) 
            {
                if (n.MessageSource == "11") 
                {
                    content = n.MessageContent;
                    break;
                }
            }
            return content;
        }
    }
}
