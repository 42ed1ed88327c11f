using Client.CourseTabs.Learning.CourseMember;
using Client.CourseTabs.Learning.Learning;
using Client.CourseTabs.Learning.Panel;
using Client.CourseTabs.Learning.Service;
using Client.CourseTabs.Learning.Statistics;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;

namespace Client.CourseTabs.Learning
{
    /// <summary>
    /// Prism module of the learning, member and statistics course tabs: registers their views,
    /// view models and services in Unity, the course-enter step, and the views of the learning
    /// unit's content region.
    /// </summary>
    public class CourseTabLearningModule : IModule
    {
        private readonly IRegionManager _regionManager;
        private readonly IUnityContainer _container;

        public CourseTabLearningModule(IRegionManager regionManager, IUnityContainer container)
        {
            _regionManager = regionManager;
            _container = container;
        }

        #region IModule 成员

        public void Initialize()
        {
            // The course page resolves these tabs; each is one shared instance with one view model.
            _container.RegisterType<LearningPanel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<MemberPanel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<StatisticsPanel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<LearningPanelViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<MemberPanelViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<StatisticsPanelViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<OneStudentProgressViewModel>(new ContainerControlledLifetimeManager());

            #region Learning unit content
            // Opening a unit fills these view models, so they must be the ones the views show.
            _container.RegisterType<LearningUnitContentPanelViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<CoursewarePanelViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ExtraResourcePanelViewModel>(new ContainerControlledLifetimeManager());
            // Navigation targets of "LearningUnitContentTabRegion", resolved by these names.
            _container.RegisterType<object, CoursewarePanel>("CoursewarePanel", new ContainerControlledLifetimeManager());
            _container.RegisterType<object, ExtraResourcePanel>("ExtraResourcePanel", new ContainerControlledLifetimeManager());
            #endregion

            // CatalogContentPanel and its view model stay transient: the learning tab shows one in
            // structure mode, the statistics tab this one in progress mode.
            _regionManager.RegisterViewWithRegion("ProgressCatalogRegion", () =>
            {
                var progressCatalog = _container.Resolve<CatalogContentPanel>();
                ((CatalogContentPanelViewModel)progressCatalog.DataContext).SetProgressMode();
                return progressCatalog;
            });

            #region Type Registration
            _container.RegisterType<ICourseEnterInitializer, CourseMemberAndCatalogInitializer>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ILearningPanelBusinessService, LearningPanelBusinessService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ICourseCatalogWebApiService, CourseCatalogWebApiService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ILearningUnitMessageBoxService, LearningUnitMessageBoxService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ICourseMemberBusinessService, CourseMemberBusinessService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ICourseMemberWebApiService, CourseMemberWebApiService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IStatisticsBusinessService, StatisticsBusinessService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IStatisticsWebApiService, StatisticsWebApiService>(new ContainerControlledLifetimeManager());
            #endregion
        }

        #endregion
    }
}
