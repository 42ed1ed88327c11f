using Client.Infrastructure;
using Client.Infrastructure.ViewInterface;
using Client.Infrastructure.ViewModelInterface;
using Client.MoocContentPanel.CourseMainPage;
using Client.MoocContentPanel.Interface;
using Client.MoocContentPanel.Service;
using Client.MoocContentPanel.ViewModel;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;

namespace Client.MoocContentPanel
{
    /// <summary>
    /// Prism module of the MOOC content panel: registers the panel the login navigates to, the
    /// course page, the course links and the forum/quiz/cloud-disk service in Unity.
    /// </summary>
    public class MoocContentPanelModule : IModule
    {
        private readonly IRegionManager _regionManager;
        private readonly IUnityContainer _container;

        public MoocContentPanelModule(IRegionManager regionManager, IUnityContainer container)
        {
            _regionManager = regionManager;
            _container = container;
        }

        #region IModule 成员

        public void Initialize()
        {
            // The login resolves IContentPanel for its rules, then navigates MainRegion to the
            // panel's full type name: both give the one panel.
            _container.RegisterType<IContentPanel, MoocContentPanel>(new ContainerControlledLifetimeManager());
            _container.RegisterFactory<object>(typeof(MoocContentPanel).FullName, c => c.Resolve<IContentPanel>());

            // The course page is the navigation target "CourseMainPageView" of the content region.
            // It joins the region when the region is made (after login, like the course center),
            // so its tabs' view models already listen when the first course loads its members.
            _container.RegisterType<object, CourseMainPageView>("CourseMainPageView", new ContainerControlledLifetimeManager());
            _regionManager.RegisterViewWithRegion(RegionNames.MoocContentRegion, () => _container.Resolve<object>("CourseMainPageView"));

            #region Course links
            // The course page takes every named ICourseLinkViewModel and shows those whose rules hold.
            _container.RegisterType<ICourseLinkViewModel, SyllabusLink>("SyllabusLink");
            _container.RegisterType<ICourseLinkViewModel, CalendarLink>("CalendarLink");
            _container.RegisterType<ICourseLinkViewModel, CourseTeamLink>("CourseTeamLink");
            _container.RegisterType<ICourseLinkViewModel, QuizLink>("QuizLink");
            _container.RegisterType<ICourseLinkViewModel, BbsLink>("BbsLink");
            _container.RegisterType<ICourseLinkViewModel, CloudDiskLink>("CloudDiskLink");
            #endregion

            _container.RegisterType<IWuService, WuService>(new ContainerControlledLifetimeManager());
        }

        #endregion
    }
}
