/*
 * Wraps the assignment endpoints of the web API in async calls for listing, reading, creating,
 * changing, grading, submitting, resubmitting, giving feedback on and deleting assignments. Each
 * method gets an HttpClient from the token service and the base address from the host
 * configuration service. It form-encodes its identifiers into a query string and resolves
 * "MOOC/Assignment/{action}/?{query}" against that base. Request bodies, where sent, are models
 * serialized to JSON with Newtonsoft.Json, and read results are deserialized the same way. Each
 * method calls EnsureSuccessStatusCode, so a non-success status reaches the caller as an
 * HttpRequestException.
 */
using Client.CourseTabs.Assignment.Interface;
using Client.Infrastructure.ServiceInterface;
using Model.WebApi;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http.Headers;

using Newtonsoft.Json;

namespace Client.CourseTabs.Assignment.Service
{
    public class AssignmentWebApiService : IAssignmentWebApiService
    {
        /// <summary>
        /// Source of the HttpClient used by every request; no method here sets headers, so any
        /// authorization the requests carry comes from this service.
        /// </summary>
        private readonly IClientTokenService _clientTokenService;
        /// <summary>
        /// Supplies MoocWebApiBase, which each method reads again on every call, so a changed base
        /// address takes effect on the next request.
        /// </summary>
        private readonly IHostConfigurationService _hostConfigurationService;

        /// <summary>
        /// Both dependencies are stored as given; a null one shows up as a NullReferenceException
        /// on the first call rather than here.
        /// </summary>
        public AssignmentWebApiService(IClientTokenService clientTokenService, IHostConfigurationService hostConfigurationService)
        {
            _clientTokenService = clientTokenService;
            _hostConfigurationService = hostConfigurationService;
        }

        /// <summary>
        /// Get assignment list of selected course
        /// </summary>
        public async Task<IEnumerable<AssignmentModel>> GetAssignments(string courseid)
        {
            // The client is fetched per call and not disposed here, so its lifetime stays with the
            // token service.
            var httpClient = this._clientTokenService.GetHttpClient();
            // Relative resolution follows URI rules: a base ending in "/api/" gives
            // ".../api/MOOC/Assignment/GetAll/?courseid=42", while a base ending in "/api" without
            // the slash has that last segment replaced.
            var uri = new Uri(this._hostConfigurationService.MoocWebApiBase);
            var paramList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("courseid", courseid),
            };
            // FormUrlEncodedContent is used only to produce percent-encoded query text; a courseid
            // of "a b&c" becomes "courseid=a+b%26c", so reserved characters cannot split the
            // query.
            string param = await new FormUrlEncodedContent(paramList).ReadAsStringAsync();
            var response = await httpClient.GetAsync(new Uri(uri, string.Format("{0}/{1}/?{2}", "MOOC/Assignment", "GetAll", param)));
            // Runs before the body is read, so an error page is never handed to the deserializer.
            response.EnsureSuccessStatusCode();
            string result = await response.Content.ReadAsStringAsync();
            // Newtonsoft materializes the JSON array into a list behind the IEnumerable; a
            // response body of "null" yields null rather than an empty sequence.
            IEnumerable<AssignmentModel> searchResult = JsonConvert.DeserializeObject<IEnumerable<AssignmentModel>>(result);
            return searchResult;
        }

        /// <summary>
        /// Get assignment detail
        /// </summary>
        public async Task<AssignmentDetailModel> GetAssigmentDetail(string assignmentid)
        {
            var uri = new Uri(this._hostConfigurationService.MoocWebApiBase);

            var httpClient = this._clientTokenService.GetHttpClient();

            var paramList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("assignmentid", assignmentid),
            };
            string param = await new FormUrlEncodedContent(paramList).ReadAsStringAsync();
            
            // Same query building as GetAssignments, keyed by assignmentid and sent to the
            // GetAssignmentDetail action.
            var response = await httpClient.GetAsync(new Uri(uri, string.Format("{0}/{1}/?{2}", "MOOC/Assignment", "GetAssignmentDetail", param)));
            
            response.EnsureSuccessStatusCode();
            string result = await response.Content.ReadAsStringAsync();
            // A single JSON object is expected here; a literal "null" body returns null to the
            // caller.
            AssignmentDetailModel searchResult = JsonConvert.DeserializeObject<AssignmentDetailModel>(result);
            return searchResult;
        }

        /// <summary>
        /// Get students who submitted the assignment
        /// </summary>
        public async Task<IEnumerable<StudentAssignmentSubmitionStatusModel>> GetSubmitedStudents(string assignmentid)
        {
            var httpClient = this._clientTokenService.GetHttpClient();
            var uri = new Uri(this._hostConfigurationService.MoocWebApiBase);
            var paramList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("assignmentid", assignmentid),
            };
            string param = await new FormUrlEncodedContent(paramList).ReadAsStringAsync();
            // The action segment is spelled "GetAllSubmitedStudent" and must match the server
            // route exactly.
            var response = await httpClient.GetAsync(new Uri(uri, string.Format("{0}/{1}/?{2}", "MOOC/Assignment", "GetAllSubmitedStudent", param)));
            response.EnsureSuccessStatusCode();
            string result = await response.Content.ReadAsStringAsync();
            IEnumerable<StudentAssignmentSubmitionStatusModel> searchResult = JsonConvert.DeserializeObject<IEnumerable<StudentAssignmentSubmitionStatusModel>>(result);
            return searchResult;
        }


        /// <summary>
        /// Post new assigment
        /// </summary>
        public async Task PostAssignment(JsonNewAssignmentInfoModel submitionModel, string courseid)
        {
            var httpClient = this._clientTokenService.GetHttpClient();
            var uri = new Uri(this._hostConfigurationService.MoocWebApiBase);
            var paramList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("courseid", courseid),
            };
            string param = await new FormUrlEncodedContent(paramList).ReadAsStringAsync();
            // The whole assignment model travels in the JSON body, while only courseid goes in the
            // query string.
            string postBody = JsonConvert.SerializeObject(submitionModel);

            // The content is declared as UTF-8 "application/json" so the server reads the body as
            // JSON.
            var response = await httpClient.PostAsync(new Uri(uri, string.Format("{0}/{1}/?{2}", "MOOC/Assignment", "Add", param)), new StringContent(postBody, Encoding.UTF8, "application/json"));
            
            // Nothing is read from a successful response; the method completes without a value.
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Put modified assigment
        /// </summary>
        public async Task PutAssignment(JsonNewAssignmentInfoModel submitionModel, string courseid, string announceid)
        {
            var httpClient = this._clientTokenService.GetHttpClient();
            var uri = new Uri(this._hostConfigurationService.MoocWebApiBase);
            var paramList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("courseid", courseid),
                new KeyValuePair<string, string>("announceid", announceid),
            };
            // Both pairs are joined in list order with "&", e.g. "courseid=7&announceid=3".
            string param = await new FormUrlEncodedContent(paramList).ReadAsStringAsync();
            string postBody = JsonConvert.SerializeObject(submitionModel);
            // PUT to the Modify action; the item being changed is named by the announceid
            // parameter.
            var response = await httpClient.PutAsync(new Uri(uri, string.Format("{0}/{1}/?{2}", "MOOC/Assignment", "Modify", param)), new StringContent(postBody, Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Get StudentAssignmentSubmitionDetail
        /// </summary>
        public async Task<StudentAssignmentSubmitionDetailModel> GetSubmitionDetail(string submitid)
        {
            var uri = new Uri(this._hostConfigurationService.MoocWebApiBase);

            var httpClient = this._clientTokenService.GetHttpClient();

            var paramList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("submitid", submitid),
            };
            string param = await new FormUrlEncodedContent(paramList).ReadAsStringAsync();
            
            // Keyed by submitid, so it reads one student's submission rather than an assignment.
            var response = await httpClient.GetAsync(new Uri(uri, string.Format("{0}/{1}/?{2}", "MOOC/Assignment", "GetSubmitionDetail", param)));
            
            response.EnsureSuccessStatusCode();
            string result = await response.Content.ReadAsStringAsync();
            StudentAssignmentSubmitionDetailModel searchResult = JsonConvert.DeserializeObject<StudentAssignmentSubmitionDetailModel>(result);
            return searchResult;    
        }

        /// <summary>
        /// Grade Assignment
        /// </summary>
        public async Task GradeAssignment(string submitid, string username, string points)
        {
            // Set zero as input point if input value is null
            if (String.IsNullOrEmpty(points))
            {
                // An empty string is also replaced, so the query always carries a points value,
                // e.g. "points=0".
                points = "0";
            }

            // Instantiation
            var httpClient = this._clientTokenService.GetHttpClient();
            var uri = new Uri(this._hostConfigurationService.MoocWebApiBase);
            var paramList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("submitid", submitid),
                new KeyValuePair<string, string>("username", username),
                new KeyValuePair<string, string>("points", points),
            };
            // Submission, user and score all go in the query string, which is why the following
            // POST passes null content and sends no body.
            string param = await new FormUrlEncodedContent(paramList).ReadAsStringAsync();

            // Call Mooc API
            var response = await httpClient.PostAsync(new Uri(uri, string.Format("{0}/{1}/?{2}", "MOOC/Assignment", "GradeAssignment", param)), null);
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Submit assignment answer
        /// </summary>
        public async Task SubmitAssignment(StudentAssignmentSubmitionJsonModel parameter, string assignmentid, string username)
        {
            var httpClient = this._clientTokenService.GetHttpClient();
            var uri = new Uri(this._hostConfigurationService.MoocWebApiBase);
            // The caller's username is sent under the key "studentid" beside assignmentid.
            var paramList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("assignmentid", assignmentid),
                new KeyValuePair<string, string>("studentid", username),
            };
            string param = await new FormUrlEncodedContent(paramList).ReadAsStringAsync();
            // The answer model is serialized into the request body.
            string postBody = JsonConvert.SerializeObject(parameter);
            var response = await httpClient.PostAsync(new Uri(uri, string.Format("{0}/{1}/?{2}", "MOOC/Assignment", "SubmitAssignment", param)), new StringContent(postBody, Encoding.UTF8, "application/json"));

            // Success returns nothing; failure throws before returning.
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Resubmit assignment answer
        /// </summary>
        public async Task ResubmitAssignment(StudentAssignmentSubmitionJsonModel parameter, string submitid)
        {
            var httpClient = this._clientTokenService.GetHttpClient();
            var uri = new Uri(this._hostConfigurationService.MoocWebApiBase);
            var paramList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("submitid", submitid),
            };
            // A resubmission is identified only by submitid; no assignment or user identifier is
            // sent.
            string param = await new FormUrlEncodedContent(paramList).ReadAsStringAsync();
            string postBody = JsonConvert.SerializeObject(parameter);
            // Posts to ResubmitAssignment with the new answer as JSON.
            var response = await httpClient.PostAsync(new Uri(uri, string.Format("{0}/{1}/?{2}", "MOOC/Assignment", "ResubmitAssignment", param)), new StringContent(postBody, Encoding.UTF8, "application/json"));

            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Feedback assignment answer
        /// </summary>
        public async Task SubmiteFeedback(StudentAssignmentSubmitionFeedbackJsonModel parameter, string submitid)
        {
            var httpClient = this._clientTokenService.GetHttpClient();
            var uri = new Uri(this._hostConfigurationService.MoocWebApiBase);
            var paramList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("submitid", submitid),
            };
            // The feedback targets one submission through its submitid.
            string param = await new FormUrlEncodedContent(paramList).ReadAsStringAsync();
            string postBody = JsonConvert.SerializeObject(parameter);
            // The action segment is "FeedBackAssignment" and differs from the method name, so both
            // must be kept in step with the server route.
            var response = await httpClient.PostAsync(new Uri(uri, string.Format("{0}/{1}/?{2}", "MOOC/Assignment", "FeedBackAssignment", param)), new StringContent(postBody, Encoding.UTF8, "application/json"));

            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Delete assignment
        /// </summary>
        public async Task DeleteAssignment(string assignmentid)
        {
            var httpClient = this._clientTokenService.GetHttpClient();
            var uri = new Uri(this._hostConfigurationService.MoocWebApiBase);
            var paramList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("assignmentid", assignmentid),
            };
            string param = await new FormUrlEncodedContent(paramList).ReadAsStringAsync();
            // DELETE carries no body; assignmentid in the query is the only input.
            var response = await httpClient.DeleteAsync(new Uri(uri, string.Format("{0}/{1}/?{2}", "MOOC/Assignment", "Delete", param)));
            // A failed delete throws here, so returning normally means the server answered with a
            // success status.
            response.EnsureSuccessStatusCode();
        }
    }
}
