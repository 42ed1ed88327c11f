/*
 * Exposes the current department and curriculum, each with a setter and a matching change event.
 */
using System;
using Client.CourseCenter.ViewModel;

namespace Client.CourseCenter.Interface
{
    public interface ICourseCenterInnerBusinessService
    {
        /// <summary>
        /// The EventHandler signature carries no new value, so handlers read it back from the
        /// properties.
        /// </summary>
        event EventHandler CurrentDepartmentChanged;
        event EventHandler CurrentCurriculumChanged;

        DepartmentViewModel CurrentDepartment { get; }

        CurriculumViewModel CurrentCurriculum { get; }

        void SetCurrentDepartment(DepartmentViewModel dep);

        void SetCurrentCurriculum(CurriculumViewModel cur);
    }
}
