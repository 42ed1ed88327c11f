using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Client.CourseTabs.Member;
using Client.Infrastructure.ViewModel;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 当前课堂的成员、班级和在线状态
    /// </summary>
    public interface ICourseMemberBusinessService
    {
        CourseMemberContainer CourseMemberContainer { get; }
        ObservableCollection<CourseClassViewModel> CourseClasses { get; }
        ObservableCollection<MemberViewModel> studentsTemp { get; }
        event EventHandler MembersUpdated;
        event EventHandler StudentsUpdated;
        Task GetCourseMembers();
        void UpdateMemberOnlineStatus();
        MemberViewModel GetMemberById(string userid);
        MemberViewModel GetMe();
    }
}
