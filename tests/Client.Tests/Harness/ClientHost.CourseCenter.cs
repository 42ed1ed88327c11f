using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using Client.CourseCenter;
using Client.CourseCenter.CourseInfo;
using Client.CourseCenter.Interface;
using Client.CourseCenter.Panel;
using Client.CourseCenter.Service;
using Client.Infrastructure;
using Client.Infrastructure.Configurations;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.Utilities;
using Client.Infrastructure.ViewModel;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;

namespace Client.Tests.Harness
{
    public partial class ClientHost
    {
        /// <summary>
        /// CourseCenterModule's registrations without its views; the two internal classes are
        /// named by their assembly-qualified names.
        /// </summary>
        partial void RegisterCourseCenter(IUnityContainer c)
        {
            if (AppConfigurationManager.App == AppEnum.CloudDisk)
            {
                c.RegisterType(typeof(IMyCoursesRule), typeof(CourseCenterModule).Assembly.GetType("Client.CourseCenter.Panel.CloudDiskMyCoursesRule"), new ContainerControlledLifetimeManager());
            }
            if (AppConfigurationManager.App == AppEnum.MoocPlatform)
            {
                c.RegisterType<IMyCoursesRule, MoocCloudDiskRule>(new ContainerControlledLifetimeManager());
            }
            c.RegisterType<CourseCenterPanelViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<CourseInfoPanelViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<MyCoursesPanelViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<DepartmentCoursesPanelViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<WeiXinAnnoucementPanelViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<MasterDepartmentCoursesPanelViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<ITermService, TermService>(new ContainerControlledLifetimeManager());
            c.RegisterType(typeof(ICourseInfoAttachmentService), typeof(CourseCenterModule).Assembly.GetType("Client.CourseCenter.CourseInfo.CourseInfoAttachmentService"), new ContainerControlledLifetimeManager());
            c.RegisterType<ICourseCenterWebApiService, CourseCenterWebApiService>(new ContainerControlledLifetimeManager());
            c.RegisterType<ICourseCenterBusinessService, CourseCenterBusinessService>(new ContainerControlledLifetimeManager());
            c.RegisterType<ICourseCenterInnerBusinessService, CourseCenterInnerBusinessService>(new ContainerControlledLifetimeManager());
            c.RegisterType<ICourseInfoWebApiService, CourseInfoWebApiService>(new ContainerControlledLifetimeManager());
            c.RegisterType<CourseDetailPageMessageBoxViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<CourseDescriptionModifyMessageBoxViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<CourseTeacherModifyMessageBoxViewModel>(new ContainerControlledLifetimeManager());

            // What the client has at start and the tests lack: the UI scheduler (TaskUtility.TaskExt
            // on the UI thread), and the content panel's region the course page is shown in.
            TaskUtility.Uits = TaskScheduler.Default;
            RegionManager.SetRegionName(new ContentControl(), RegionNames.MoocContentRegion);
        }

        /// <summary>
        /// Enters one of the user's courses of the current term as the course detail dialog does:
        /// the detail is loaded (SetShowingCourse), then its enter button sets the current course,
        /// which runs the ICourseEnterInitializer and publishes CourseEnteredEvent.
        /// </summary>
        public async Task<CourseViewModel> EnterCourse(string courseId)
        {
            var business = Resolve<ICourseCenterBusinessService>();
            var webApi = Resolve<ICourseCenterWebApiService>();
            var course = Resolve<CourseViewModel>();
            course.FillWithModel((await webApi.GetMyCourses(business.CurrentTerm.TermId)).Single(m => m.Id == courseId));
            var detail = Resolve<CourseDetailViewModel>();
            detail.FillWithModel(await webApi.GetCourseDetail(courseId));
            course.CourseDetail = detail;

            var entered = new TaskCompletionSource<bool>();
            Resolve<IEventAggregator>().GetEvent<CourseEnteredEvent>().Subscribe(c => entered.TrySetResult(true));
            business.SetCurrentCourse(course);
            if (await Task.WhenAny(entered.Task, Task.Delay(10000)) != entered.Task)
            {
                throw new InvalidOperationException("The course was not entered: " + string.Join(" / ", MessageBox.Shown));
            }
            return course;
        }
    }
}
