/*
 * Describes asynchronous web API calls for assignments, keyed by string ids for courses,
 * assignments, announcements and submissions; callers must await each Task to see results or
 * errors.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Model.WebApi;

namespace Client.CourseTabs.Assignment.Interface
{
    public interface IAssignmentWebApiService
    {
        Task<IEnumerable<AssignmentModel>> GetAssignments(string courseid);

        Task<AssignmentDetailModel> GetAssigmentDetail(string assignmentid);
        
        Task<IEnumerable<StudentAssignmentSubmitionStatusModel>> GetSubmitedStudents(string assignmentid);

        Task DeleteAssignment(string assignmentid);

        Task PostAssignment(JsonNewAssignmentInfoModel submitionModel, string courseid);
        
        Task PutAssignment(JsonNewAssignmentInfoModel submitionModel, string courseid, string announceid);
        
        Task<StudentAssignmentSubmitionDetailModel> GetSubmitionDetail(string submitid);

        /// <summary>
        /// A first submission is keyed by assignment id and user name, while a resubmission is
        /// keyed by the existing submission id.
        /// </summary>
        Task SubmitAssignment(StudentAssignmentSubmitionJsonModel parameter, string assignmentid,string username);

        Task ResubmitAssignment(StudentAssignmentSubmitionJsonModel parameter, string submitid);

        Task SubmiteFeedback(StudentAssignmentSubmitionFeedbackJsonModel parameter, string submiteid);

        /// <summary>
        /// Points travel as a string, so any numeric validation is left to the caller or the
        /// implementation.
        /// </summary>
        Task GradeAssignment(string submitid, string username, string points);
    }
}
