/*
 * Groups course view models under one Sakai role and builds the group's heading from that role and
 * the number of courses.
 */
using System;
using System.Collections.ObjectModel;
using Model;

namespace Client.Infrastructure.ViewModel
{
    public class RoleCoursesGroupViewModel
    {
        public ObservableCollection<CourseViewModel> Courses { get; set; }
        public UserSakaiRoleEnum Role { get; set; }
        public String RoleTitle
        {
            get
            {
                string title=String.Empty;
                // Each known role gets a fixed heading followed by the course count; for example,
                // student with 3 courses yields the student heading plus "(3)". Any other role
                // returns at once with a generic heading and no count.
                switch (this.Role)
                {
                    case UserSakaiRoleEnum.professor:
                        title = "我主讲的课堂";
                        break;
                    case UserSakaiRoleEnum.superviser:
                        title = "我视察的课堂";
                        break;
                    case UserSakaiRoleEnum.reviewer:
                        title = "我评审的课堂";
                        break;
                    case UserSakaiRoleEnum.student:
                        title = "我学习的课堂";
                        break;
                    case UserSakaiRoleEnum.ta:
                        title = "我担任助教的课堂";
                        break;
                    case UserSakaiRoleEnum.visitor:
                        title = "我访问的课堂";
                        break;
                    default:
                        return "其他课堂";
                }
                return title + "(" + this.Courses.Count + ")";
            }
        }

        public RoleCoursesGroupViewModel()
        {
            // Courses starts empty so that RoleTitle can read Count before any course is added.
            this.Courses = new ObservableCollection<CourseViewModel>();
        }
    }
}
