using System.Windows.Controls;
using Client.CourseTabs.Learning;
using Client.CourseTabs.Learning.CourseMember;
using Client.CourseTabs.Learning.Learning;
using Client.CourseTabs.Learning.Panel;
using Client.CourseTabs.Learning.Service;
using Client.CourseTabs.Learning.Statistics;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;

namespace Client.Tests.Harness
{
    public partial class ClientHost
    {
        /// <summary>
        /// CourseTabLearningModule's registrations, without its views.
        /// </summary>
        partial void RegisterLearning(IUnityContainer c)
        {
            c.RegisterType<LearningPanelViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<MemberPanelViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<StatisticsPanelViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<OneStudentProgressViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<LearningUnitContentPanelViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<CoursewarePanelViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<ExtraResourcePanelViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<ICourseEnterInitializer, CourseMemberAndCatalogInitializer>(new ContainerControlledLifetimeManager());
            c.RegisterType<ILearningPanelBusinessService, LearningPanelBusinessService>(new ContainerControlledLifetimeManager());
            c.RegisterType<ICourseCatalogWebApiService, CourseCatalogWebApiService>(new ContainerControlledLifetimeManager());
            c.RegisterType<ILearningUnitMessageBoxService, LearningUnitMessageBoxService>(new ContainerControlledLifetimeManager());
            c.RegisterType<ICourseMemberBusinessService, CourseMemberBusinessService>(new ContainerControlledLifetimeManager());
            c.RegisterType<ICourseMemberWebApiService, CourseMemberWebApiService>(new ContainerControlledLifetimeManager());
            c.RegisterType<IStatisticsBusinessService, StatisticsBusinessService>(new ContainerControlledLifetimeManager());
            c.RegisterType<IStatisticsWebApiService, StatisticsWebApiService>(new ContainerControlledLifetimeManager());

            // This part's services take the presenter (WPF windows, so ClientPresenterMudule is not
            // mirrored) and the online agent (the MOOC client's OnlineServiceModule, which replaces
            // this in RegisterMoocApp) without using them on the paths tested here.
            c.RegisterFactory<IPresenterService>(x => null);
            c.RegisterFactory<IOnlineServiceAgent>(x => null);

            // The region the learning unit content panel (a view) names in its constructor.
            RegionManager.SetRegionName(new ContentControl(), "LearningUnitContentTabRegion");
        }
    }
}
