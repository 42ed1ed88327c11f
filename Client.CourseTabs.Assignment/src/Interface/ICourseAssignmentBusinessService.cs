/*
 * Declares the business layer between the assignment view models and the web API; teacher and
 * student actions take view models as their input. Two settable properties expose a current
 * assignment and a current student assignment. Only GetAssignments returns a Task, so every other
 * action cannot be awaited by its caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Client.CourseTabs.Assignment.ViewModel;
using Model.WebApi;

namespace Client.CourseTabs.Assignment.Interface
{
    public interface ICourseAssignmentBusinessService
    {
        void TeacherDiveIntoAssignment(StudentAssignmentViewModel assignmentViewModel);

        void DeleteAssignment(AssignmentViewModel assignmentViewModel);

        void TeacherDiveIntoStudentAssignment(StudentAssignmentViewModel studentAssignmentViewModel);

        void StudentDiveIntoStudentAssignment(StudentAssignmentViewModel assignmentViewModel);
        
        StudentAssignmentViewModel CurrentStudentAssignment
        {
            get;
            set;
        }

        AssignmentViewModel CurrentAssigment
        {
            get;
            set;
        }

        void ModifyAssignment(AssignmentViewModel assignmentViewModel);

        /// <summary>
        /// Subscribers receive a plain EventHandler with no data, so they must fetch the list
        /// themselves, for example through GetAssignments.
        /// </summary>
        event EventHandler AssignmentListShouldUpdate;

        void CreateAssignment();

        void PostAssignment(JsonNewAssignmentInfoModel submitionModel);

        /// <summary>
        /// Update receives the view model being changed alongside the new data, while post takes
        /// only the data.
        /// </summary>
        void PutAssignment(JsonNewAssignmentInfoModel submitionModel, AssignmentViewModel toBeOpertatedAssignment);

        /// <summary>
        /// Unlike the web API call, this takes no course id, so the course must come from state the
        /// implementation holds.
        /// </summary>
        Task<IEnumerable<AssignmentModel>> GetAssignments();
        
        void FeedbackStudentAssignment(StudentAssignmentViewModel studentAssignmentViewModel);

        void SubmitStudentAssignment(StudentAssignmentViewModel studentAssignmentViewModel);

        void GradeStudentAssignment(StudentAssignmentViewModel studentAssignmentViewModel);

        void InvokeUpdateAssignmentsEvent();
    }
}
