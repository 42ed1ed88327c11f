/*
 * Fetches student progress statistics from a web API with HTTP GET and turns the JSON replies into
 * model objects. All three methods take the same path: read the base address from the host
 * configuration service, get an HttpClient from the token service, encode the arguments as a query
 * string, append it to a route under "MOOC/Progress", then check the status and deserialize the
 * body. Nothing is kept between calls except the two injected services, so the methods can be
 * called in any order.
 */
namespace Client.CourseTabs.Learning.Service
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using Client.Infrastructure.ServiceInterface;
    using Newtonsoft.Json;
    using Model.WebApi;

    public class StatisticsWebApiService : IStatisticsWebApiService
    {
        private readonly IHostConfigurationService _hostConfigurationService;
        private readonly IClientTokenService _clientTokenService;

        public StatisticsWebApiService(IHostConfigurationService hostConfigurationService, IClientTokenService clientTokenService)
        {
            this._hostConfigurationService = hostConfigurationService;
            this._clientTokenService = clientTokenService;
        }

        public async System.Threading.Tasks.Task<IEnumerable<LearningUnitProgressModel>>
            GetCourseLearningUnitProgress(string studentid, string courseid, string termcode)
        {
            // The base address is read again on every call, so the request always uses the current
            // configured value.
            Uri baseAddress = new Uri(this._hostConfigurationService.MoocWebApiBase);
            // The client comes from the token service on each call, so the request carries
            // whatever headers or handlers that client is set up with.
            HttpClient client = this._clientTokenService.GetHttpClient();
            List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
            parameters.Add(new KeyValuePair<string, string>("studentid", studentid));
            parameters.Add(new KeyValuePair<string, string>("courseid", courseid));
            parameters.Add(new KeyValuePair<string, string>("termcode", termcode));
            // FormUrlEncodedContent is used only to build an encoded query string, with spaces
            // encoded as '+': studentid "a b", courseid "c1" and termcode "t" give
            // "studentid=a+b&courseid=c1&termcode=t".
            FormUrlEncodedContent content = new FormUrlEncodedContent(parameters);
            string querystring = await content.ReadAsStringAsync();

            // This gives a relative path such as
            // "MOOC/Progress/LearningUnit/?studentid=...&courseid=...&termcode=...".
            string apiUrl = String.Format("{0}/{1}/?{2}", "MOOC/Progress", "LearningUnit", querystring);
            HttpResponseMessage response = await client.GetAsync(new Uri(baseAddress, apiUrl));
            // A non-success status throws HttpRequestException before the body is read, so callers
            // get an exception rather than an empty result.
            response.EnsureSuccessStatusCode();
            string strResult = await response.Content.ReadAsStringAsync();
            // A body holding the JSON literal null deserializes to null, so callers may get null
            // rather than an empty sequence.
            IEnumerable<LearningUnitProgressModel> result = JsonConvert.DeserializeObject<IEnumerable<LearningUnitProgressModel>>(strResult);
            return result;
        }

        public async System.Threading.Tasks.Task<IEnumerable<CourseMemeberProgressModel>>
            GetCourseMemeberProgress(string courseid, string termcode)
        {
            Uri baseAddress = new Uri(this._hostConfigurationService.MoocWebApiBase);
            HttpClient client = this._clientTokenService.GetHttpClient();
            List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
            parameters.Add(new KeyValuePair<string, string>("courseid", courseid));
            parameters.Add(new KeyValuePair<string, string>("termcode", termcode));
            FormUrlEncodedContent content = new FormUrlEncodedContent(parameters);
            string querystring = await content.ReadAsStringAsync();

            // Same pattern, but with no student id: the route returns progress for every member of
            // the course in the given term.
            string apiUrl = String.Format("{0}/{1}/?{2}", "MOOC/Progress", "GetCourse", querystring);
            HttpResponseMessage response = await client.GetAsync(new Uri(baseAddress, apiUrl));
            response.EnsureSuccessStatusCode();
            string strResult = await response.Content.ReadAsStringAsync();
            IEnumerable<CourseMemeberProgressModel> result = JsonConvert.DeserializeObject<IEnumerable<CourseMemeberProgressModel>>(strResult);
            return result;
        }

        public async System.Threading.Tasks.Task<CourseOneMemeberProgressModel>
            GetOneCourseMemeberProgress(string studentid, string courseid, string termcode)
        {
            Uri baseAddress = new Uri(this._hostConfigurationService.MoocWebApiBase);
            HttpClient client = this._clientTokenService.GetHttpClient();
            List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
            parameters.Add(new KeyValuePair<string, string>("studentid", studentid));
            parameters.Add(new KeyValuePair<string, string>("courseid", courseid));
            parameters.Add(new KeyValuePair<string, string>("termcode", termcode));
            FormUrlEncodedContent content = new FormUrlEncodedContent(parameters);
            string querystring = await content.ReadAsStringAsync();

            string apiUrl = String.Format("{0}/{1}/?{2}", "MOOC/Progress", "GetOne", querystring);
            HttpResponseMessage response = await client.GetAsync(new Uri(baseAddress, apiUrl));
            response.EnsureSuccessStatusCode();
            string strResult = await response.Content.ReadAsStringAsync();
            // This route returns a single object, not a collection.
            CourseOneMemeberProgressModel result = JsonConvert.DeserializeObject<CourseOneMemeberProgressModel>(strResult);
            return result;
        }
    }
}
