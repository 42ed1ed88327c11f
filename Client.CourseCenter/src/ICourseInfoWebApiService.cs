using System.Threading.Tasks;

namespace Client.CourseCenter
{
    /// <summary>
    /// Course edits go through the web service, and each call completes asynchronously.
    /// </summary>
    public interface ICourseInfoWebApiService
    {
        /// <summary>
        /// 修改课程教学安排
        /// </summary>
        Task ModifyCourseSyllabus(string courseid, string attachid);
        /// <summary>
        /// 修改课程教学日程
        /// </summary>
        Task ModifyCourseCalendar(string courseid, string attachid);
        /// <summary>
        /// 修改课程团队信息
        /// </summary>
        Task ModifyCourseTeamInfo(string courseid, string attachid);
        /// <summary>
        /// 修改课程教师
        /// </summary>
        Task ModifyCourseTeacher(string id, string chiefTeacherId);
        /// <summary>
        /// 修改课程描述
        /// </summary>
        Task ModifyCourseDescription(string id, string description);
        /// <summary>
        /// 修改课程Icon
        /// </summary>
        Task ModifyCourseIcon(string courseid, string iconurl);
    }
}
