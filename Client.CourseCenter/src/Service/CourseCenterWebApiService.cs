/*
 * Wraps the MOOC web API's course-center and course endpoints for the client. Each method reads
 * the base address from the host configuration service, takes an HttpClient from the token
 * service, encodes its arguments into a query string, and calls a route under "MOOC/CourseCenter"
 * or "MOOC/Course". Reads use GET and deserialize the JSON body with Newtonsoft.Json. Join, exit
 * and clone use POST with no body, so their arguments travel only in the query. No state is kept
 * between calls besides the two injected services, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Client.CourseCenter.Interface;





using Client.Infrastructure.ServiceInterface;
using Model;
using System.Net.Http;
using Model.WebApi;
using Newtonsoft.Json;
using CommonServiceLocator;

namespace Client.CourseCenter.Service
{
    /// <summary>
    /// Every public method repeats the same sequence: build the URL, send the request, then check
    /// the status or parse the body. A change to URL layout or encoding must be made in each of
    /// them.
    /// </summary>
    public class CourseCenterWebApiService : ICourseCenterWebApiService
    {
        /// <summary>
        /// Supplies the HttpClient for each request. The client is fetched anew on every call
        /// rather than stored.
        /// </summary>
        private readonly IClientTokenService _clientTokenService;
        /// <summary>
        /// MoocWebApiBase is read again on each call, so a changed base address takes effect on the
        /// next request.
        /// </summary>
        private readonly IHostConfigurationService _hostConfigurationService;

        public CourseCenterWebApiService(IClientTokenService clientTokenService, IHostConfigurationService hostConfigurationService)
        {
            _clientTokenService = clientTokenService;
            _hostConfigurationService = hostConfigurationService;
        }

        public async Task<IEnumerable<CourseModel>> GetMyCourses(string termcode)
        {
            Uri uri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var httpClient = _clientTokenService.GetHttpClient();
            List<KeyValuePair<string, string>> postParameters = new List<KeyValuePair<string, string>>();


            postParameters.Add(new KeyValuePair<string, string>("termcode", termcode));
            // FormUrlEncodedContent is used only to escape and join the pairs. ReadAsStringAsync
            // turns termcode "a b&c" into "termcode=a+b%26c", which is placed after "?" instead of
            // being sent as a body.
            var content = new FormUrlEncodedContent(postParameters);
            string query = await content.ReadAsStringAsync();
            // Like every route here, the action name keeps a trailing slash before the query, as
            // in "MyCourses/?termcode=...".
            var json = await httpClient.GetStringAsync(new Uri(uri, string.Format("{0}/{1}/?{2}", "MOOC/CourseCenter", "MyCourses", query)));
            // 获取返回结果
            // GetStringAsync throws on a non-success status before this point; a body of "null"
            // gives a null sequence, which callers must handle.
            return JsonConvert.DeserializeObject<IEnumerable<CourseModel>>(json);
        }

        /// <summary>
        /// Lists departments for the given reignid from the JSON array returned by "Departments".
        /// Error and null handling match GetMyCourses.
        /// </summary>
        public async Task<IEnumerable<DepartmentModel>> GetDepartments(string reignid)
        {
            Uri uri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var httpClient = _clientTokenService.GetHttpClient();
            List<KeyValuePair<string, string>> postParameters = new List<KeyValuePair<string, string>>();


            postParameters.Add(new KeyValuePair<string, string>("reignid", reignid));
            var content = new FormUrlEncodedContent(postParameters);
            string query = await content.ReadAsStringAsync();
            var json = await httpClient.GetStringAsync(new Uri(uri, string.Format("{0}/{1}/?{2}", "MOOC/CourseCenter", "Departments", query)));
            // 获取返回结果
            return JsonConvert.DeserializeObject<IEnumerable<DepartmentModel>>(json);
        }

        /// <summary>
        /// Fetches the curricula of one department by its code, using the same GET-and-deserialize
        /// path as the methods above.
        /// </summary>
        public async Task<IEnumerable<CurriculumModel>> GetDepartmentCurricula(string departmentcode)
        {
            Uri uri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var httpClient = _clientTokenService.GetHttpClient();
            List<KeyValuePair<string, string>> postParameters = new List<KeyValuePair<string, string>>();


            postParameters.Add(new KeyValuePair<string, string>("departmentcode", departmentcode));
            var content = new FormUrlEncodedContent(postParameters);
            string query = await content.ReadAsStringAsync();
            var json = await httpClient.GetStringAsync(new Uri(uri, string.Format("{0}/{1}/?{2}", "MOOC/CourseCenter", "DepartmentCurricula", query)));
            // 获取返回结果
            return JsonConvert.DeserializeObject<IEnumerable<CurriculumModel>>(json);
        }

        public async Task<IEnumerable<CourseModel>> GetCurriculumCourses(string reignid, string termcode, string curriculumid)
        {
            Uri uri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var httpClient = _clientTokenService.GetHttpClient();
            List<KeyValuePair<string, string>> postParameters = new List<KeyValuePair<string, string>>();


            // Pairs are encoded in the order added, so the query reads
            // "reignid=...&termcode=...&curriculumid=...".
            postParameters.Add(new KeyValuePair<string, string>("reignid", reignid));
            postParameters.Add(new KeyValuePair<string, string>("termcode", termcode));
            postParameters.Add(new KeyValuePair<string, string>("curriculumid", curriculumid));
            var content = new FormUrlEncodedContent(postParameters);
            string query = await content.ReadAsStringAsync();
            var json = await httpClient.GetStringAsync(new Uri(uri, string.Format("{0}/{1}/?{2}", "MOOC/CourseCenter", "CurriculumCourses", query)));
            // 获取返回结果
            return JsonConvert.DeserializeObject<IEnumerable<CourseModel>>(json);
        }

        /// <summary>
        /// Works the same way as GetCurriculumCourses, but is keyed by departmentid and calls
        /// "DepartmentCourses".
        /// </summary>
        public async Task<IEnumerable<CourseModel>> GetDepartmentCourses(string reignid, string termcode, string departmentid)
        {
            Uri uri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var httpClient = _clientTokenService.GetHttpClient();
            List<KeyValuePair<string, string>> postParameters = new List<KeyValuePair<string, string>>();


            postParameters.Add(new KeyValuePair<string, string>("reignid", reignid));
            postParameters.Add(new KeyValuePair<string, string>("termcode", termcode));
            postParameters.Add(new KeyValuePair<string, string>("departmentid", departmentid));
            var content = new FormUrlEncodedContent(postParameters);
            string query = await content.ReadAsStringAsync();
            var json = await httpClient.GetStringAsync(new Uri(uri, string.Format("{0}/{1}/?{2}", "MOOC/CourseCenter", "DepartmentCourses", query)));
            // 获取返回结果
            return JsonConvert.DeserializeObject<IEnumerable<CourseModel>>(json);
        }

        /// <summary>
        /// The only read under "MOOC/Course" rather than "MOOC/CourseCenter", and it returns a
        /// single object rather than a sequence.
        /// </summary>
        public async Task<CourseDetailModel> GetCourseDetail(string courseid)
        {
            Uri uri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var httpClient = _clientTokenService.GetHttpClient();
            List<KeyValuePair<string, string>> postParameters = new List<KeyValuePair<string, string>>();


            postParameters.Add(new KeyValuePair<string, string>("courseid", courseid));
            var content = new FormUrlEncodedContent(postParameters);
            string query = await content.ReadAsStringAsync();
            var relativeUrl = string.Format("{0}/{1}/?{2}", "MOOC/Course", "Detail", query);
            var json = await httpClient.GetStringAsync(new Uri(uri, relativeUrl));
            // 获取返回结果
            // A missing course deserializes to whatever the server returns; a "null" body gives a
            // null model.
            return JsonConvert.DeserializeObject<CourseDetailModel>(json);
        }

        /// <summary>
        /// Leaves a course. Nothing is parsed from the response; success is judged only by its
        /// status code.
        /// </summary>
        public async System.Threading.Tasks.Task ExitCourse(string courseid)
        {
            Uri uri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var httpClient = _clientTokenService.GetHttpClient();
            List<KeyValuePair<string, string>> postParameters = new List<KeyValuePair<string, string>>();


            postParameters.Add(new KeyValuePair<string, string>("courseid", courseid));
            var content = new FormUrlEncodedContent(postParameters);
            string query = await content.ReadAsStringAsync();
            // courseid can only reach the server through this query string, because PostAsync
            // below is given null content.
            string relativeUrl = string.Format("{0}/{1}/?{2}", "MOOC/Course", "Exit", query);
            // A rejected exit throws on its status, as GetStringAsync does for the reads above.
            var response = await httpClient.PostAsync(new Uri(uri, relativeUrl),null);
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Uses the same request shape as ExitCourse, sent to the "Join" route.
        /// </summary>
        public async System.Threading.Tasks.Task JoinCourse(string courseid)
        {
            Uri uri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var httpClient = _clientTokenService.GetHttpClient();
            List<KeyValuePair<string, string>> postParameters = new List<KeyValuePair<string, string>>();


            postParameters.Add(new KeyValuePair<string, string>("courseid", courseid));
            var content = new FormUrlEncodedContent(postParameters);
            string query = await content.ReadAsStringAsync();
            string relativeUrl = string.Format("{0}/{1}/?{2}", "MOOC/Course", "Join", query);
            // As with exit, a refused join throws on its status.
            var response = await httpClient.PostAsync(new Uri(uri, relativeUrl), null);
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Differs from JoinCourse only in the route, "ManagerJoin".
        /// </summary>
        public async System.Threading.Tasks.Task ManagerJoinCourse(string courseid)
        {
            Uri uri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var httpClient = _clientTokenService.GetHttpClient();
            List<KeyValuePair<string, string>> postParameters = new List<KeyValuePair<string, string>>();


            postParameters.Add(new KeyValuePair<string, string>("courseid", courseid));
            var content = new FormUrlEncodedContent(postParameters);
            string query = await content.ReadAsStringAsync();
            string relativeUrl = string.Format("{0}/{1}/?{2}", "MOOC/Course", "ManagerJoin", query);
            // A refused join throws on its status here too.
            var response = await httpClient.PostAsync(new Uri(uri, relativeUrl), null);
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Unlike the other POST methods, this one reads the response body and returns it as a
        /// CloneResult.
        /// </summary>
        public async Task<CloneResult> CloneCourse(string sourse, string target)
        {
            Uri uri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var httpClient = _clientTokenService.GetHttpClient();
            List<KeyValuePair<string, string>> postParameters = new List<KeyValuePair<string, string>>();


            // The argument named sourse is sent under the key "source"; the server sees only the
            // key.
            postParameters.Add(new KeyValuePair<string, string>("source", sourse));
            postParameters.Add(new KeyValuePair<string, string>("target", target));


            var content = new FormUrlEncodedContent(postParameters);
            string query = await content.ReadAsStringAsync();
            var relativeUrl = string.Format("{0}/{1}/?{2}", "MOOC/CourseCenter", "CloneCourse", query);
            // A failed clone throws on its status instead of reaching the deserializer; an empty
            // body yields null.
            var response = await httpClient.PostAsync(new Uri(uri, relativeUrl), null);
            response.EnsureSuccessStatusCode();
            // The body is read only after the status check has passed, so result holds a success
            // response.
            var result = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<CloneResult>(result);
        }


    }
}
