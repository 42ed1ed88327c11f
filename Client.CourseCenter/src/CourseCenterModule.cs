/*
 * Sets up the course center when the host application loads its modules. It chooses one
 * IMyCoursesRule implementation based on which app the configuration names, and attaches the
 * course center and cloud-disk course panels to shell regions. It also registers the panels, their
 * view models, and the term, attachment, web API and business services in the Unity container.
 * Every mapping uses ContainerControlledLifetimeManager, so each type resolves to one shared
 * instance per container.
 */
using Client.CourseCenter.CourseInfo;
using Client.CourseCenter.Interface;
using Client.CourseCenter.Panel;
using Client.CourseCenter.Service;
using Client.Infrastructure;
using Client.Infrastructure.Configurations;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;

namespace Client.CourseCenter
{
    public class CourseCenterModule : IModule
    {
        private readonly IRegionManager _regionManager;
        private readonly IUnityContainer _container;

        public CourseCenterModule(IRegionManager regionManager, IUnityContainer container)
        {
            _regionManager = regionManager;
            _container = container;
        }


        /// <summary>
        /// Prism calls this through IModule during module loading; all registration happens here
        /// rather than in the constructor.
        /// </summary>
        public void Initialize()
        {
            // An enum value can match only one of these two checks, so at most one rule is
            // registered; if App is neither CloudDisk nor MoocPlatform, this method adds no
            // IMyCoursesRule mapping.
            if (AppConfigurationManager.App == AppEnum.CloudDisk)
            {
                _container.RegisterType<IMyCoursesRule, Panel.CloudDiskMyCoursesRule>(new ContainerControlledLifetimeManager());                
            }
            if (AppConfigurationManager.App == AppEnum.MoocPlatform)
            {
                _container.RegisterType<IMyCoursesRule, Panel.MoocCloudDiskRule>(new ContainerControlledLifetimeManager());                
            }


            // reginster views that need to be constructed in the shell.
            _regionManager.RegisterViewWithRegion(RegionNames.MoocContentRegion, typeof(CourseCenterPanel));//课程中心界面加入到主界面

            // The panel's constructor takes CourseCenterPanelViewModel, which is registered as a
            // singleton next, so the panel and anything else resolving that view model share one
            // object.
            _container.RegisterType<CourseCenterPanel>(new ContainerControlledLifetimeManager());

            _container.RegisterType<CourseCenterPanelViewModel>(new ContainerControlledLifetimeManager());
            
            // CloudDiskMyCoursesPanel fills the cloud-disk content region, while CourseCenterPanel
            // above fills the MOOC content region.
            _regionManager.RegisterViewWithRegion(RegionNames.CloudDiskContentRegion, typeof(CloudDiskMyCoursesPanel));
            _container.RegisterType<CloudDiskMyCoursesPanel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<CourseInfoPanel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<CourseInfoPanelViewModel>(new ContainerControlledLifetimeManager());

            // These panels are registered under names matching their type names, so they must be
            // resolved by name, for example "NoticePanel". A nameless resolve of the same type
            // does not return these named singletons.
            _container.RegisterType<MyCoursesPanel>("MyCoursesPanel", new ContainerControlledLifetimeManager());
            _container.RegisterType<NoticePanel>("NoticePanel", new ContainerControlledLifetimeManager());
            _container.RegisterType<DepartmentCoursesPanel>("DepartmentCoursesPanel", new ContainerControlledLifetimeManager());
            _container.RegisterType<WeiXinAnnoucementPanel>("WeiXinAnnoucementPanel", new ContainerControlledLifetimeManager());
            _container.RegisterType<MasterDepartmentCoursesPanel>("MasterDepartmentCoursesPanel", new ContainerControlledLifetimeManager());


            // register view model depending on service interface
            _container.RegisterType<MyCoursesPanelViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<DepartmentCoursesPanelViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<WeiXinAnnoucementPanelViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<MasterDepartmentCoursesPanelViewModel>(new ContainerControlledLifetimeManager());


            _container.RegisterType<ITermService, TermService>(new ContainerControlledLifetimeManager());

            // The attachment and business service interfaces live in
            // Infrastructure.ServiceInterface, so code outside this module can resolve them by
            // interface while the implementations stay here.
            _container.RegisterType<Infrastructure.ServiceInterface.ICourseInfoAttachmentService,
                CourseInfoAttachmentService>(new ContainerControlledLifetimeManager());



            _container.RegisterType<ICourseCenterWebApiService, CourseCenterWebApiService>(
                new ContainerControlledLifetimeManager());

            _container.RegisterType<Infrastructure.ServiceInterface.ICourseCenterBusinessService,
                CourseCenterBusinessService>(new ContainerControlledLifetimeManager());


            _container.RegisterType<ICourseCenterInnerBusinessService, CourseCenterInnerBusinessService>(
                new ContainerControlledLifetimeManager());
            
            _container.RegisterType<ICourseInfoWebApiService, CourseInfoWebApiService>(
                new ContainerControlledLifetimeManager());
            // The message box view models are singletons, so reopening a dialog reuses the same
            // view model object and any state it kept.
            _container.RegisterType<CourseDetailPageMessageBoxViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<CourseDescriptionModifyMessageBoxViewModel>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<CourseTeacherModifyMessageBoxViewModel>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<CourseDescriptionModifyMessageBoxViewModel>(
                new ContainerControlledLifetimeManager());
        }
    }
}
