/*
 * Shows the department courses tab with MasterDepartmentCoursesPanelViewModel as its data context,
 * and starts that model's load each time the tab loads.
 */
using System;
using Client.CourseTabs.Learning.Interface;
using MahApps.Metro.Controls;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using System.Collections.Generic;
using Client.Infrastructure.Configurations;
using System.Net.NetworkInformation;

namespace Client.CourseCenter.Panel
{
    /// <summary>
    /// MasterDepartmentCoursesPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MasterDepartmentCoursesPanel : MetroTabItem, ICourseCenterContentPanel
    {
        public MasterDepartmentCoursesPanel(MasterDepartmentCoursesPanelViewModel masterDepartmentCoursesPanelViewModel, ILoginBusinessService loginBusinessService)
        {
            InitializeComponent();
            DataContext = masterDepartmentCoursesPanelViewModel;
            // Each predicate reads login and configuration state when it is invoked, not when the
            // list is built. The first checks that the selected reign's module list names this
            // panel, and the second checks that the configured app is AppEnum.Teacher.
            Rules = new List<Func<bool>>()
            {
                () =>loginBusinessService.SelectedReign.Model.CourseCenterModules.Contains("MasterDepartmentCoursesPanel"),
                () => AppConfigurationManager.App == AppEnum.Teacher
            };
            Loaded += (sender, e) => masterDepartmentCoursesPanelViewModel.LoadedCommand.Execute();
        }

        public List<Func<bool>> Rules { get; set; }
    }
}
