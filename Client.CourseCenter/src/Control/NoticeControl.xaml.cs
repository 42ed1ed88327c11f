/*
 * Shows one notice with a coloured signal rectangle and a right-click menu for changing it. On
 * load the rectangle is red when the source text is "11" and green otherwise. Each right-button
 * press builds a fresh four-item menu, enabled only when NoticePanelViewModel reports an admin
 * login. Menu clicks are dispatched by the item's Tag to NoticePanelViewModel calls, and errors
 * from those calls are shown to the user and written to the log.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Client.Infrastructure.ViewModel;
using CommonServiceLocator;
using Client.Infrastructure.ServiceInterface;
using Client.CourseCenter.Panel;
using PublishLogger;

namespace Client.CourseCenter.Control
{
    /// <summary>
    /// Interaction logic for NoticeControl.xaml
    /// </summary>
    public partial class NoticeControl : UserControl
    {
        /// <summary>
        /// Replaced by a new menu on every right-button press, so this first instance is only used
        /// until then.
        /// </summary>
        private ContextMenu operateMenu = new ContextMenu();

        public NoticeControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(NoticeControl_Loaded);
        }

        private void NoticeControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Green is set first as the default, so only the "11" case needs a branch.
            this.SetRectColor(new SolidColorBrush(Colors.Green));
            string messageSource = this.txtSource.Text;
            if (messageSource == "11")
            {
                this.SetRectColor(new SolidColorBrush(Colors.Red));
            }
        }

        private void ListView_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Checked on every press rather than once, so the enabled state follows the current
            // login.
            bool isTeacher = NoticePanelViewModel.IsLoginAdmin();

            // A new menu each time means handlers from earlier menus are not carried over onto the
            // same items.
            operateMenu = new ContextMenu();

            #region 操作菜单
            MenuItem menuItemHigh = new MenuItem();
            menuItemHigh.Header = "设为紧急公告";
            menuItemHigh.Click += new RoutedEventHandler(menuItem_Click);
            // The Tag strings "1" to "4" are the keys that menuItem_Click switches on, so they
            // must match its cases.
            menuItemHigh.Tag = "1";
            menuItemHigh.IsEnabled = isTeacher;
            operateMenu.Items.Add(menuItemHigh);

            MenuItem menuItemLower = new MenuItem();
            menuItemLower.Header = "设为普通公告";
            menuItemLower.Click += new RoutedEventHandler(menuItem_Click);
            menuItemLower.Tag = "2";
            menuItemLower.IsEnabled = isTeacher;
            operateMenu.Items.Add(menuItemLower);

            MenuItem menuItemAdd = new MenuItem();
            menuItemAdd.Header = "增加公告";
            menuItemAdd.Click += new RoutedEventHandler(menuItem_Click);
            menuItemAdd.Tag = "3";
            menuItemAdd.IsEnabled = isTeacher;
            operateMenu.Items.Add(menuItemAdd);

            MenuItem menuItemDelete = new MenuItem();
            menuItemDelete.Header = "删除公告";
            menuItemDelete.Click += new RoutedEventHandler(menuItem_Click);
            menuItemDelete.Tag = "4";
            menuItemDelete.IsEnabled = isTeacher;
            operateMenu.Items.Add(menuItemDelete);


            // Attaching the menu to gridNotice makes it open over that grid.
            this.gridNotice.ContextMenu = this.operateMenu;
            #endregion
        }

        /// <summary>
        /// 菜单选中项处理
        /// </summary>
        private async void menuItem_Click(object sender, RoutedEventArgs e)
        {

            MenuItem selectItem = (MenuItem)sender;
            // Tag is read as text because the menu items store their keys as strings.
            string selectFlag = selectItem.Tag.ToString();
            try
            {
                switch (selectFlag)
                {
                    // The notice server is called off the UI thread, so a slow server does not
                    // freeze the window, and a failed call is reported and logged.
                    case "1":
                        // "11" is the same value that NoticeControl_Loaded turns red, and "2"
                        // below sends "1" back to a normal notice.
                        await Task.Factory.StartNew(() => NoticePanelViewModel.SetNoticeImportant("11"));
                        break;
                    case "2":
                        await Task.Factory.StartNew(() => NoticePanelViewModel.SetNoticeImportant("1"));
                        break;
                    case "3":
                        // Adding and deleting run directly on the UI thread, not in a task, since
                        // they may open UI of their own.
                        NoticePanelViewModel.SetContent();
                        break;
                    case "4":
                        NoticePanelViewModel.DeleteNotice();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Catches failures from the awaited tasks too, because await rethrows their
                // exceptions here.
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("设置通知时发生错误");
                LogCls.WriteLog(LogCls.LogPath, "<NoticeControl.menuItem_Click>__________" + ex.Message.ToString());
            }
        }

        public void SetRectColor(SolidColorBrush brush)
        {
            this.ractSignal.Fill = brush;
        }
    }
}
