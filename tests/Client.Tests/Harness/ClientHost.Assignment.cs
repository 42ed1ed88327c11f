using Client.CourseTabs.Assignment;
using Client.CourseTabs.Assignment.Interface;
using Client.CourseTabs.Assignment.Service;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Controls;
using Unity;
using Unity.Lifetime;

namespace Client.Tests.Harness
{
    public partial class ClientHost
    {
        /// <summary>
        /// CourseTabAssignmentModule (the MOOC client's plug-in from moocModules) without its
        /// views: the tab, and the three panels it puts into the assignment region.
        /// </summary>
        partial void RegisterAssignment(IUnityContainer c)
        {
            c.RegisterType<AssignmentPanelViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<IAssigmentPanelNavigationService, AssigmentPanelNavigationService>(new ContainerControlledLifetimeManager());
            c.RegisterType<IAssignmentWebApiService, AssignmentWebApiService>(new ContainerControlledLifetimeManager());
            c.RegisterType<ICourseAssignmentBusinessService, CourseAssignmentBusinessService>(new ContainerControlledLifetimeManager());
            c.RegisterType<GradingMessageBoxViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<SubmitAndFeedbackMessageBoxViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<AssignmentPublishMessageBoxViewModel>(new ContainerControlledLifetimeManager());

            // The tab's region, named in the AssignmentPanel's constructor; its panels cannot be
            // created here, so the tests call a panel's OnNavigatedTo where the client navigates.
            RegionManager.SetRegionName(new ContentControl(), Constants.AssignmentMainRegion);
        }
    }
}
