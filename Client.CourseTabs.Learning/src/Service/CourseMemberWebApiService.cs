/*
 * Fetches a course's members or its students from a web API with HTTP GET and turns the JSON
 * replies into model lists. Both methods follow the same path: read the base address from host
 * configuration, take an HTTP client from the token service, URL-encode the course id into a query
 * string, append a fixed route, and deserialize the reply. No state is kept between calls beyond
 * the two injected services.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Client.Infrastructure.ServiceInterface;
using Model.WebApi;
using Newtonsoft.Json;

namespace Client.CourseTabs.Learning.Service
{
    public class CourseMemberWebApiService : ICourseMemberWebApiService
    {
        private readonly IClientTokenService _clientTokenService;
        private readonly IHostConfigurationService _hostConfigurationService;

        public CourseMemberWebApiService(IClientTokenService clientTokenService,IHostConfigurationService hostConfigurationService)
        {
            _clientTokenService = clientTokenService;
            _hostConfigurationService = hostConfigurationService;
        }

        public async Task<IEnumerable<MemberModel>> GetCourseMmebers(string courseid)
        {
            var baseaddress = new System.Uri(_hostConfigurationService.MoocWebApiBase);
            var rootclient = _clientTokenService.GetHttpClient();
            var parameters = new List<KeyValuePair<string, string>>();
            parameters.Add(new KeyValuePair<string, string>("courseid", courseid));
            // FormUrlEncodedContent escapes the id, so "a b" becomes "courseid=a+b".
            string param = await new FormUrlEncodedContent(parameters).ReadAsStringAsync();
            string strResult = await rootclient.GetStringAsync(new System.Uri(baseaddress, string.Format("{0}/{1}/?{2}", "MOOC/CourseMember", "GetAll", param)));
            // A JSON body of "null" yields null, not an empty sequence.
            var members = JsonConvert.DeserializeObject<IEnumerable<MemberModel>>(strResult);
            return members;
        }

        public async Task<IEnumerable<StudentModel>> GetCourseStudents(string courseid)
        {
            var baseaddress = new System.Uri(_hostConfigurationService.MoocWebApiBase);
            var rootclient = _clientTokenService.GetHttpClient();
            var parameters = new List<KeyValuePair<string, string>>();
            parameters.Add(new KeyValuePair<string, string>("courseid", courseid));
            string param = await new FormUrlEncodedContent(parameters).ReadAsStringAsync();
            // This request differs from GetCourseMmebers only in its action segment, and the reply
            // is deserialized into StudentModel.
            string strResult = await rootclient.GetStringAsync(new System.Uri(baseaddress, string.Format("{0}/{1}/?{2}", "MOOC/CourseMember", "GetCourseStudents", param)));
            var members = JsonConvert.DeserializeObject<IEnumerable<StudentModel>>(strResult);
            return members;
        }
    }
}
