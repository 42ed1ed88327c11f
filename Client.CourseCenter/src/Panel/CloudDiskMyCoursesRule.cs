/*
 * Keeps only the courses in which the user's role is Instructor or TA, and returns them as a list
 * built once.
 */
using System.Collections.Generic;
using System.Linq;
using Client.CourseCenter.Interface;
using Model;
using Model.WebApi;

namespace Client.CourseCenter.Panel
{
    internal class CloudDiskMyCoursesRule : IMyCoursesRule
    {

        public IEnumerable<CourseModel> FilterMyCourses(IEnumerable<CourseModel> myCourses)
        {
            return myCourses.Where(course => course.UserRole == UserSakaiRoleEnum.Instructor || course.UserRole == UserSakaiRoleEnum.TA).ToList();
        }


    }
}
