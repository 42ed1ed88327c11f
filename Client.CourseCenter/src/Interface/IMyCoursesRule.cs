/*
 * Filters a sequence of the user's courses, returning the courses it keeps.
 */
using System.Collections.Generic;
using Model.WebApi;

namespace Client.CourseCenter.Interface
{
    public interface IMyCoursesRule
    {
        IEnumerable<CourseModel> FilterMyCourses(IEnumerable<CourseModel> myCourses);
    }
}
