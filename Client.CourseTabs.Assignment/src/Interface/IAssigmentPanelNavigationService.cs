/*
 * Declares three operations for switching between the assignment list, teacher and student panels.
 */
namespace Client.CourseTabs.Assignment.Interface
{
    public interface IAssigmentPanelNavigationService
    {
        void GoToAssignmentListPanel();

        void GoToAssignmentTeacherPanel();

        void GoToStudentAssignmentPanel();
    }
}
