/*
 * Declares an asynchronous contract that returns a course's members and students, each looked up
 * by course id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Model.WebApi;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 课堂成员的 Web API
    /// </summary>
    public interface ICourseMemberWebApiService
    {
        Task<IEnumerable<MemberModel>> GetCourseMmebers(string courseid);
        /// <summary>
        /// Takes the same course id as GetCourseMmebers but yields StudentModel items instead of
        /// MemberModel.
        /// </summary>
        Task<IEnumerable<StudentModel>> GetCourseStudents(string courseid);
    }
}
