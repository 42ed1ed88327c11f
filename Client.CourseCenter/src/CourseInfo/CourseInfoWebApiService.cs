/*
 * Sends single-field updates of a course to a web API. Each of the six methods builds the same
 * relative address, with the course id form-encoded into the query string, and PUTs a JSON body in
 * which only one property of JsonCourseInfoModificationModel is assigned. The base address is read
 * from the host configuration and the client is taken from the token service on every call, so
 * changes to either apply on the next call. The response is discarded, so the awaited task
 * completes whatever the status code is.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using Client.Infrastructure.ServiceInterface;
using Unity;
using Newtonsoft.Json;
using Model;

namespace Client.CourseCenter.CourseInfo
{
	/// <summary>
	/// Holds no state of its own beyond the two services, so calls are independent and can run in
	/// any order.
	/// </summary>
	public class CourseInfoWebApiService:ICourseInfoWebApiService
	{
		/// <summary>
		/// Supplies MoocWebApiBase, the absolute root that every request path is resolved against.
		/// </summary>
		private readonly IHostConfigurationService _hostConfigurationService;
		/// <summary>
		/// Source of the HttpClient used for each PUT.
		/// </summary>
		private readonly IClientTokenService _clientTokenService;

		public CourseInfoWebApiService(IHostConfigurationService hostConfigurationService, IClientTokenService clientTokenService)
		{
			_hostConfigurationService = hostConfigurationService;
			_clientTokenService = clientTokenService;
		}

		public async Task ModifyCourseSyllabus(string courseid, string attachid)
		{
			// The Uri constructor throws if MoocWebApiBase is not an absolute URI, before any
			// request is sent.
			var baseUri = new Uri(_hostConfigurationService.MoocWebApiBase);
			var httpClient = _clientTokenService.GetHttpClient();
			var dictionary = new List<KeyValuePair<string, string>>();
			dictionary.Add(new KeyValuePair<string, string>("courseid", courseid));

			// Form encoding escapes the id for a query string, so a courseid of "a b" becomes
			// "courseid=a+b".
			var idStr = await new FormUrlEncodedContent(dictionary).ReadAsStringAsync();
			// With courseid "42" the formatted path is
			// "MOOC/CourseCenter/MotifyCourseInfo/?courseid=42"; the same route serves every
			// update, and the body decides which field changes.
			const string url = "MOOC/CourseCenter" + "/" + "MotifyCourseInfo" + "/?" + "{0}";
			var uri = string.Format(url, idStr);

			// Only one property is assigned here, and the rest keep their defaults when
			// serialized.
			var course = new JsonCourseInfoModificationModel();
			course.SyllabusFileId = attachid;

			var jsonCourse = JsonConvert.SerializeObject(course);
			await httpClient.PutAsync(new Uri(baseUri, uri), new StringContent(jsonCourse, System.Text.Encoding.UTF8, "application/json"));
		}

		public async Task ModifyCourseCalendar(string courseid, string attachid)
		{
			var baseUri = new Uri(_hostConfigurationService.MoocWebApiBase);
			var httpClient = _clientTokenService.GetHttpClient();
			var dictionary = new List<KeyValuePair<string, string>>();
			dictionary.Add(new KeyValuePair<string, string>("courseid", courseid));

			var idStr = await new FormUrlEncodedContent(dictionary).ReadAsStringAsync();
			const string url = "MOOC/CourseCenter" + "/" + "MotifyCourseInfo" + "/?" + "{0}";
			var uri = string.Format(url, idStr);

			var course = new JsonCourseInfoModificationModel();
			// Same request as the syllabus update, but the attachment id goes into CalendarFileId.
			course.CalendarFileId = attachid;

			var jsonCourse = JsonConvert.SerializeObject(course);
			await httpClient.PutAsync(new Uri(baseUri, uri), new StringContent(jsonCourse, System.Text.Encoding.UTF8, "application/json"));
		}

		public async Task ModifyCourseTeamInfo(string courseid, string attachid)
		{
			var baseUri = new Uri(_hostConfigurationService.MoocWebApiBase);
			var httpClient = _clientTokenService.GetHttpClient();
			var dictionary = new List<KeyValuePair<string, string>>();
			dictionary.Add(new KeyValuePair<string, string>("courseid", courseid));

			var idStr = await new FormUrlEncodedContent(dictionary).ReadAsStringAsync();
			const string url = "MOOC/CourseCenter" + "/" + "MotifyCourseInfo" + "/?" + "{0}";
			var uri = string.Format(url, idStr);

			var course = new JsonCourseInfoModificationModel();
			// The attachment id here is stored as the teacher introduction file.
			course.TeacherIntroFileId = attachid;

			var jsonCourse = JsonConvert.SerializeObject(course);
			await httpClient.PutAsync(new Uri(baseUri, uri), new StringContent(jsonCourse, System.Text.Encoding.UTF8, "application/json"));
		}

		public async Task ModifyCourseTeacher(string courseid, string chiefTeacherId)
		{
			var baseUri = new Uri(_hostConfigurationService.MoocWebApiBase);
			var httpClient = _clientTokenService.GetHttpClient();
			var dictionary = new List<KeyValuePair<string, string>>();
			dictionary.Add(new KeyValuePair<string, string>("courseid", courseid));

			var idStr = await new FormUrlEncodedContent(dictionary).ReadAsStringAsync();
			const string url = "MOOC/CourseCenter" + "/" + "MotifyCourseInfo" + "/?" + "{0}";
			var uri = string.Format(url, idStr);

			var course = new JsonCourseInfoModificationModel();
			// Sends the chief teacher's id rather than an attachment id.
			course.ChiefTeacherId = chiefTeacherId;

			var jsonCourse = JsonConvert.SerializeObject(course);
			await httpClient.PutAsync(new Uri(baseUri, uri), new StringContent(jsonCourse, System.Text.Encoding.UTF8, "application/json"));
		}

		public async Task ModifyCourseDescription(string courseid, string description)
		{
			var baseUri = new Uri(_hostConfigurationService.MoocWebApiBase);
			var httpClient = _clientTokenService.GetHttpClient();
			var dictionary = new List<KeyValuePair<string, string>>();
			dictionary.Add(new KeyValuePair<string, string>("courseid", courseid));

			var idStr = await new FormUrlEncodedContent(dictionary).ReadAsStringAsync();
			const string url = "MOOC/CourseCenter" + "/" + "MotifyCourseInfo" + "/?" + "{0}";
			var uri = string.Format(url, idStr);

			var course = new JsonCourseInfoModificationModel();
			// Plain text rather than an id; JSON serialization escapes quotes and control
			// characters in it.
			course.Description = description;

			var jsonCourse = JsonConvert.SerializeObject(course);
			await httpClient.PutAsync(new Uri(baseUri, uri), new StringContent(jsonCourse, System.Text.Encoding.UTF8, "application/json"));
		}

		public async Task ModifyCourseIcon(string courseid, string iconurl)
		{
			var baseUri = new Uri(_hostConfigurationService.MoocWebApiBase);
			var httpClient = _clientTokenService.GetHttpClient();
			var dictionary = new List<KeyValuePair<string, string>>();
			dictionary.Add(new KeyValuePair<string, string>("courseid", courseid));

			var idStr = await new FormUrlEncodedContent(dictionary).ReadAsStringAsync();
			const string url = "MOOC/CourseCenter" + "/" + "MotifyCourseInfo" + "/?" + "{0}";
			var uri = string.Format(url, idStr);

			var course = new JsonCourseInfoModificationModel();
			// Sends the icon URL as given in the body, without the form encoding applied to the
			// course id.
			course.IconUrl = iconurl;

			var jsonCourse = JsonConvert.SerializeObject(course);
			await httpClient.PutAsync(new Uri(baseUri, uri), new StringContent(jsonCourse, System.Text.Encoding.UTF8, "application/json"));
		}
	}
}
