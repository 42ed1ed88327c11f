/*
 * Shows the notices tab bound to NoticePanelViewModel and runs its LoadedCommand each time the tab
 * loads. Selection changes are copied into two static fields, so the selected item and its notice
 * model can be read without a reference to the panel. Pressing F5 while the logged-in user is an
 * admin calls the view model's SetContent.
 */
using System;
using Client.CourseTabs.Learning.Interface;
using MahApps.Metro.Controls;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using PublishLogger;
using Model;
using Client.CourseCenter.ViewModel;

namespace Client.CourseCenter.Panel
{
    /// <summary>
    /// NoticePanel.xaml 的交互逻辑
    /// </summary>
    public partial class NoticePanel : MetroTabItem, ICourseCenterContentPanel
    {
        private ContextMenu operateMenu = new ContextMenu();
        /// <summary>
        /// These fields are static, so every NoticePanel instance writes the same pair, and the
        /// latest selection made in any of them wins.
        /// </summary>
        public static object currentItem = null;
        public static NoticeModel currentNotice = null;

        public NoticePanel(NoticePanelViewModel myNoticePanelViewModel, ILoginBusinessService loginBusinessService)
        {
            InitializeComponent();
            DataContext = myNoticePanelViewModel;
            // The single predicate checks that the selected reign's module list names this panel,
            // and it reads that state each time it is invoked.
            Rules = new List<Func<bool>>()
            {
                () =>loginBusinessService.SelectedReign.Model.CourseCenterModules.Contains("NoticePanel"),
            };
            KeyDown += NoticeControl_KeyDown;
            Loaded += (sender, e) => myNoticePanelViewModel.LoadedCommand.Execute();
        }

        

        public List<Func<bool>> Rules { get; set; }

        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                currentItem = this.itemsList.SelectedItem;

                // The list holds notice view models; a cleared selection sets both to null.
                currentNotice = currentItem == null ? null : ((NoticeViewModel)currentItem).noticeModel;
            }
            catch (Exception ex)
            {
                // If the item is not a NoticeViewModel, the cast fails after currentItem has
                // already been updated, so currentNotice keeps the previous notice.
                LogCls.WriteLog(LogCls.LogPath, "<NoticePanel.ListView_SelectionChanged>__________" + ex.Message.ToString());
            }
        }

        private void NoticeControl_KeyDown(object sender, KeyEventArgs e)
        {
            // The key event reaches this handler only while keyboard focus is inside the tab.
            if (e.Key == Key.F5 && NoticePanelViewModel.IsLoginAdmin())
            {
                Add();
            }
        }
        private void Add()
        {
            NoticePanelViewModel.SetContent();
        }



    }
}
