/*
 * Holds the current department and curriculum selections. Each setter stores the value, then
 * raises the matching event with the new value as the sender and empty EventArgs.
 */
using System;
using Client.CourseCenter.Interface;
using Client.CourseCenter.ViewModel;

namespace Client.CourseCenter.Service
{
    public class CourseCenterInnerBusinessService : ICourseCenterInnerBusinessService
    {
        public event EventHandler CurrentDepartmentChanged;
        public event EventHandler CurrentCurriculumChanged;

        public DepartmentViewModel CurrentDepartment { get; private set; }
        public CurriculumViewModel CurrentCurriculum { get; private set; }


        public void SetCurrentDepartment(DepartmentViewModel dep)
        {
            CurrentDepartment = dep;

            // Raises the event on every call, even when the same value or null is set again.
            if (CurrentDepartmentChanged != null)
            {
                CurrentDepartmentChanged(CurrentDepartment, new EventArgs());
            }
        }

        public void SetCurrentCurriculum(CurriculumViewModel cur)
        {
            CurrentCurriculum = cur;

            if (CurrentCurriculumChanged != null)
            {
                CurrentCurriculumChanged(CurrentCurriculum, new EventArgs());
            }
        }
    }
}
