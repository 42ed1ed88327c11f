using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Client.Infrastructure.ViewModel;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 课堂中心：当前学期、当前课堂和正在查看详情的课堂
    /// </summary>
    public interface ICourseCenterBusinessService
    {
        CourseViewModel CurrentCourse { get; }
        CourseViewModel ShowingCourse { get; }
        TermViewModel CurrentTerm { get; }
        ObservableCollection<TermViewModel> Terms { get; }
        event EventHandler CurrentTermChanged;
        void SetCurrentTerm(TermViewModel term);
        void SetCurrentCourse(CourseViewModel course);
        Task SetShowingCourse(CourseViewModel course);
        void InvokeLeaveCurrentCourseEvent();
    }
}
