/*
 * The course centre's "my courses" tab, bound to its view model. Its one rule reads the login's
 * SelectedReign each time it is invoked, so a change of reign between navigations can remove or
 * restore the tab.
 */
using System;
using System.Collections.Generic;
using Client.CourseTabs.Learning.Interface;
using Client.Infrastructure.ServiceInterface;
using MahApps.Metro.Controls;

namespace Client.CourseCenter.Panel
{
    /// <summary>
    /// MyCoursesPanel.xaml 的交互逻辑：云课堂客户端的“我的课堂”页签
    /// </summary>
    public partial class MyCoursesPanel : MetroTabItem, ICourseCenterContentPanel
    {
        public MyCoursesPanel(MyCoursesPanelViewModel myCoursesPanelViewModel, ILoginBusinessService loginBusinessService)
        {
            InitializeComponent();
            DataContext = myCoursesPanelViewModel;
            // Shown when the selected reign lists this panel among its course-centre modules.
            Rules = new List<Func<bool>>()
            {
                () => loginBusinessService.SelectedReign.Model.CourseCenterModules.Contains("MyCoursesPanel"),
            };
            // This runs on every Loaded event, not only the first.
            Loaded += (sender, e) => myCoursesPanelViewModel.LoadedCommand.Execute();
        }

        public List<Func<bool>> Rules { get; set; }
    }
}
