/*
 * Declares asynchronous web calls: course lists by term, department or curriculum, department and
 * curriculum lookups, course detail, and joining, leaving and cloning courses.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Model;
using Model.WebApi;

namespace Client.CourseCenter.Interface
{
    public interface ICourseCenterWebApiService
    {
        Task<IEnumerable<CourseModel>> GetMyCourses(string termcode);

        Task<IEnumerable<DepartmentModel>> GetDepartments(string reignid);

        Task<IEnumerable<CurriculumModel>> GetDepartmentCurricula(string departmentcode);

        /// <summary>
        /// Needs reign, term and curriculum identifiers together, unlike GetDepartmentCurricula,
        /// which takes only a department code.
        /// </summary>
        Task<IEnumerable<CourseModel>> GetCurriculumCourses(string reignid, string termcode, string curriculumid);

        Task<IEnumerable<CourseModel>> GetDepartmentCourses(string reignid, string termcode, string departmentid);

        Task<CourseDetailModel> GetCourseDetail(string courseid);

        Task ExitCourse(string courseid);

        Task JoinCourse(string courseid);

        Task ManagerJoinCourse(string courseid);

        /// <summary>
        /// Takes sourse and target identifiers and yields a CloneResult, unlike the join and exit
        /// calls, which return no value.
        /// </summary>
        Task<CloneResult> CloneCourse(string sourse, string target);
    }
}
