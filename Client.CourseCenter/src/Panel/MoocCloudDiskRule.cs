/*
 * Passes every course through unfiltered and returns the same sequence it receives.
 */
using System.Collections.Generic;
using Client.CourseCenter.Interface;
using Model.WebApi;

namespace Client.CourseCenter.Panel
{
    public class MoocCloudDiskRule : IMyCoursesRule
    {
        public IEnumerable<CourseModel> FilterMyCourses(IEnumerable<CourseModel> myCourses)
        {
            return myCourses;
        }
    }
}
