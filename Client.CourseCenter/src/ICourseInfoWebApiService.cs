using System.Threading.Tasks;

namespace Client.CourseCenter
{
    /// <summary>
    /// Course edits go through the web service, and each call completes asynchronously. The
    /// parameter names arg1 and arg2 say nothing about their meaning, so callers must match the
    /// service's expected order.
    /// </summary>
    public interface ICourseInfoWebApiService
    {
        /// <summary>
        /// 修改课程教学安排
        /// </summary>
        Task ModifyCourseSyllabus(string arg1, string arg2);
        /// <summary>
        /// 修改课程教学日程
        /// </summary>
        Task ModifyCourseCalendar(string arg1, string arg2);
        /// <summary>
        /// 修改课程团队信息
        /// </summary>
        Task ModifyCourseTeamInfo(string arg1, string arg2);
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
