/*
 * Wires the assignment tab into the Prism application when the module is initialized. The
 * constructor only stores the region manager and the Unity container, and all registration happens
 * in Initialize. Until Initialize has run, none of the interfaces listed here, such as the web API
 * service, can be resolved from the container. Every registration uses a container-controlled
 * lifetime, so each later resolve of the same type returns one shared object per container.
 */
using System;
using Client.CourseTabs.Assignment.Interface;
using Client.CourseTabs.Assignment.Service;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;
using PublishLogger;

namespace Client.CourseTabs.Assignment
{
    public class CourseTabAssignmentModule : IModule
    {
        private readonly IRegionManager _regionManager;
        private readonly IUnityContainer _container;

        public CourseTabAssignmentModule(IRegionManager regionManager, IUnityContainer container)
        {
            _regionManager = regionManager;
            _container = container;
        }
        #region IModule 成员

        public void Initialize()
        {
            // The panel and its view model are singletons, so every resolve returns the same view
            // and view model rather than building fresh ones.
            _container.RegisterType<AssignmentPanel>(new ContainerControlledLifetimeManager());

            _container.RegisterType<AssignmentPanelViewModel>(new ContainerControlledLifetimeManager());

            #region Add View To Assignment PanelRegion
            // All three views are registered to the same region, so Prism view discovery adds each
            // of them when that region is created.
            _regionManager.RegisterViewWithRegion(Constants.AssignmentMainRegion, typeof(Panel.AssignmentListPanel));
            _regionManager.RegisterViewWithRegion(Constants.AssignmentMainRegion, typeof(Panel.AssignmentTeacherPanel));
            _regionManager.RegisterViewWithRegion(Constants.AssignmentMainRegion, typeof(StudentAssignmentPanel));

            #endregion
            #region Type Registration
            // These map interfaces to their implementations, so code that asks for an interface
            // gets the one shared implementation instance.
            _container.RegisterType<IAssigmentPanelNavigationService, AssigmentPanelNavigationService>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<IAssignmentWebApiService, AssignmentWebApiService>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<ICourseAssignmentBusinessService, CourseAssignmentBusinessService>(
                new ContainerControlledLifetimeManager());

            // The message box view models are shared singletons, so a message box shown again is
            // bound to the same object and keeps whatever state it held.
            _container.RegisterType<GradingMessageBoxViewModel>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<SubmitAndFeedbackMessageBoxViewModel>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<AssignmentPublishMessageBoxViewModel>(
                new ContainerControlledLifetimeManager());
            #endregion

        }

        #endregion
    }


}
