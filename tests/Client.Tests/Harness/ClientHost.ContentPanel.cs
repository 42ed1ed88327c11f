using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using Client.CourseCenter.CourseInfo;
using Client.CourseTabs.Announcement;
using Client.CourseTabs.Assignment;
using Client.CourseTabs.Learning;
using Client.CourseTabs.Learning.CourseMember;
using Client.CourseTabs.Learning.Learning;
using Client.CourseTabs.Learning.Statistics;
using Client.CourseTabs.TotalScore;
using Client.Infrastructure;
using Client.Infrastructure.ViewInterface;
using Client.Infrastructure.ViewModelInterface;
using Client.MoocContentPanel.CourseMainPage;
using Client.MoocContentPanel.Interface;
using Client.MoocContentPanel.Service;
using Client.MoocContentPanel.ViewModel;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;

namespace Client.Tests.Harness
{
    public partial class ClientHost
    {
        /// <summary>
        /// MoocContentPanelModule's registrations without its views: the course links and the
        /// forum/quiz/cloud-disk service. The course page (a view) is stood in for by its view
        /// model (its DataContext), as the navigation target "CourseMainPageView" of the content
        /// region, with the tab region its view names.
        /// </summary>
        partial void RegisterContentPanel(IUnityContainer c)
        {
            c.RegisterType<ICourseLinkViewModel, SyllabusLink>("SyllabusLink");
            c.RegisterType<ICourseLinkViewModel, CalendarLink>("CalendarLink");
            c.RegisterType<ICourseLinkViewModel, CourseTeamLink>("CourseTeamLink");
            c.RegisterType<ICourseLinkViewModel, QuizLink>("QuizLink");
            c.RegisterType<ICourseLinkViewModel, BbsLink>("BbsLink");
            c.RegisterType<ICourseLinkViewModel, CloudDiskLink>("CloudDiskLink");
            c.RegisterType<IWuService, WuService>(new ContainerControlledLifetimeManager());

            c.RegisterType<CourseMainPageViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterFactory<object>("CourseMainPageView", x => x.Resolve<CourseMainPageViewModel>());
            RegionManager.SetRegionName(new ContentControl(), RegionNames.CourseMainPageTabContentRegion);

            // The course page's tabs are views: each is an empty instance with the view model its
            // constructor shows. Their rules cannot be had (the constructors make them) and the tab
            // region cannot hold them here (Mono's DependencyObject.Equals is not implemented), so
            // none of them is shown.
            c.RegisterFactory<LearningPanel>(x => Tab<LearningPanel>(x.Resolve<LearningPanelViewModel>()), new ContainerControlledLifetimeManager());
            c.RegisterFactory<StatisticsPanel>(x => Tab<StatisticsPanel>(x.Resolve<StatisticsPanelViewModel>()), new ContainerControlledLifetimeManager());
            c.RegisterFactory<AssignmentPanel>(x => Tab<AssignmentPanel>(x.Resolve<AssignmentPanelViewModel>()), new ContainerControlledLifetimeManager());
            c.RegisterFactory<CourseInfoPanel>(x => Tab<CourseInfoPanel>(x.Resolve<CourseInfoPanelViewModel>()), new ContainerControlledLifetimeManager());
            c.RegisterFactory<MemberPanel>(x => Tab<MemberPanel>(x.Resolve<MemberPanelViewModel>()), new ContainerControlledLifetimeManager());
            c.RegisterFactory<AnnouncementPanel>(x => Tab<AnnouncementPanel>(x.Resolve<AnnouncementPanelViewModel>()));
            c.RegisterFactory<TotalScorePanel>(x => Tab<TotalScorePanel>(x.Resolve<TotalScorePanelViewModel>()));
        }

        private static T Tab<T>(object viewModel) where T : FrameworkElement, ICourseMainPageTabItemView
        {
            var tab = (T)FormatterServices.GetUninitializedObject(typeof(T));
            tab.DataContext = viewModel;
            tab.Rules = new List<Func<bool>> { () => false };
            return tab;
        }
    }
}
