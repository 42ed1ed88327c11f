/*
 * Course-centre tab for department courses, bound to its view model. CourseCenterPanelViewModel
 * invokes Rules on each navigation to add or remove the tab, and the rule reads SelectedReign when
 * invoked, not when built.
 */
using System;
using System.Collections.Generic;
using Client.CourseTabs.Learning.Interface;
using Client.Infrastructure.ServiceInterface;
using MahApps.Metro.Controls;

namespace Client.CourseCenter.Panel
{
    /// <summary>
    /// DepartmentCoursesPanel.xaml 的交互逻辑：按开课单位和课程浏览课堂
    /// </summary>
    public partial class DepartmentCoursesPanel : MetroTabItem, ICourseCenterContentPanel
    {
        public DepartmentCoursesPanel(DepartmentCoursesPanelViewModel departmentCoursesPanelViewModel, ILoginBusinessService loginBusinessService)
        {
            InitializeComponent();
            DataContext = departmentCoursesPanelViewModel;
            // Shown when the selected reign lists this panel among its course-centre modules.
            Rules = new List<Func<bool>>()
            {
                () => loginBusinessService.SelectedReign.Model.CourseCenterModules.Contains("DepartmentCoursesPanel"),
            };
            // WPF raises Loaded again each time the tab re-enters the visual tree, so
            // LoadedCommand may run more than once.
            Loaded += (sender, e) => departmentCoursesPanelViewModel.LoadedCommand.Execute();
        }

        public List<Func<bool>> Rules { get; set; }
    }
}
