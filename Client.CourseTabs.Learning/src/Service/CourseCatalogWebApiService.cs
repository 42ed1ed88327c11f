/*
 * Wraps a MOOC web API in typed async calls that read and change a course's topics, folders,
 * learning units and files. Every method follows one path: parse the configured API base address,
 * get an HttpClient from the token service, form-URL-encode its id arguments into a query string,
 * resolve a "controller/action/?query" path against the base, and send one request. Reads
 * deserialize the JSON body with Json.NET. Writes send a JSON body or no body. A non-success
 * status becomes an HttpRequestException, and no method keeps any state between calls beyond its
 * two injected services.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Client.Infrastructure.ServiceInterface;
using Newtonsoft.Json;
using Model.WebApi;
using System.Net.Http;

namespace Client.CourseTabs.Learning.Service
{
    /// <summary>
    /// Every method is independent and stateless, so calls may be made in any order. The order of
    /// changes on the server, such as creating a folder before adding files to it, is left to the
    /// caller.
    /// </summary>
    public class CourseCatalogWebApiService : ICourseCatalogWebApiService
    {
        /// <summary>
        /// Supplies the HttpClient used by every request; each method asks for it again instead of
        /// caching it in a field.
        /// </summary>
        private readonly IClientTokenService _clientTokenService;
        /// <summary>
        /// Only MoocWebApiBase is read, and it is parsed again on each call, so a changed setting
        /// takes effect on the next request.
        /// </summary>
        private readonly IHostConfigurationService _hostConfigurationService;

        /// <summary>
        /// The arguments are stored without checks; a null service surfaces only as a
        /// NullReferenceException on the first API call.
        /// </summary>
        public CourseCatalogWebApiService(
            IClientTokenService clientTokenService,
            IHostConfigurationService hostConfigurationService)
        {
            _clientTokenService = clientTokenService;
            _hostConfigurationService = hostConfigurationService;
        }

        /// <summary>
        /// Sends GET MOOC/Course/Catalog with the course id and returns the topics the server lists
        /// for that course.
        /// </summary>
        public async Task<IEnumerable<TopicModel>> GetCourseCatalog(string courseid)
        {
            // The base must be an absolute URI or this constructor throws UriFormatException
            // before any request is made.
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            var myData = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("courseid",courseid)
        };
            // FormUrlEncodedContent is used only to escape the value for the query string; for
            // courseid "a b&c" this yields "courseid=a+b%26c".
            var q = await new FormUrlEncodedContent(myData).ReadAsStringAsync();



            string url = string.Format("{0}/{1}/?{2}", "MOOC/Course", "Catalog", q);
            var response = await client.GetAsync(new Uri(webApiUri, url));
            // Throws HttpRequestException for any non-2xx status, so the body is parsed only for
            // successful replies.
            response.EnsureSuccessStatusCode();
            var stringResult = await response.Content.ReadAsStringAsync();
            // A JSON body of null deserializes to a null sequence rather than an empty one, so
            // callers may need to check for null.
            var result = JsonConvert.DeserializeObject<IEnumerable<TopicModel>>(stringResult);
            return result;
        }

        /// <summary>
        /// Same GET pattern as GetCourseCatalog, sent to MOOC/LearningUnit/Root with the learning
        /// unit id, and deserialized as a list of folders.
        /// </summary>
        public async Task<IEnumerable<FolderModel>> GetLearningUnitRoot(string learningunitid)
        {
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            var myData = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("learningunitid",learningunitid)
        };
            var q = await new FormUrlEncodedContent(myData).ReadAsStringAsync();



            string url = string.Format("{0}/{1}/?{2}", "MOOC/LearningUnit", "Root", q);
            var response = await client.GetAsync(new Uri(webApiUri, url));
            response.EnsureSuccessStatusCode();
            var stringResult = await response.Content.ReadAsStringAsync();
            var result = JsonConvert.DeserializeObject<IEnumerable<FolderModel>>(stringResult);
            return result;
        }

        /// <summary>
        /// GET MOOC/Courseware/GetCoursewareStruct with the courseware folder id; the JSON array is
        /// read as FolderModel items, like GetLearningUnitRoot.
        /// </summary>
        public async Task<IEnumerable<FolderModel>> GetCoursewareStruct(string coursewarefolderid)
        {
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            var myData = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("coursewarefolderid",coursewarefolderid)
        };
            var q = await new FormUrlEncodedContent(myData).ReadAsStringAsync();



            string url = string.Format("{0}/{1}/?{2}", "MOOC/Courseware", "GetCoursewareStruct", q);
            var response = await client.GetAsync(new Uri(webApiUri, url));
            response.EnsureSuccessStatusCode();
            var stringResult = await response.Content.ReadAsStringAsync();
            var result = JsonConvert.DeserializeObject<IEnumerable<FolderModel>>(stringResult);
            return result;
        }

        /// <summary>
        /// Unlike the other reads, the reply is a single JSON object, deserialized into one
        /// FolderSubItemModel.
        /// </summary>
        public async Task<FolderSubItemModel> GetExtraFolderResource(string folderid)
        {
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            var myData = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("folderid",folderid)
        };
            var q = await new FormUrlEncodedContent(myData).ReadAsStringAsync();


            string url = string.Format("{0}/{1}/?{2}", "MOOC/ExtraResource", "GetExtraResource", q);
            var response = await client.GetAsync(new Uri(webApiUri, url));
            response.EnsureSuccessStatusCode();
            var stringResult = await response.Content.ReadAsStringAsync();
            var result = JsonConvert.DeserializeObject<FolderSubItemModel>(stringResult);
            return result;
        }

        /// <summary>
        /// Sends DELETE MOOC/Folder/DeleteFolder with the folder id in the query; the response body
        /// is not read and success is judged by status code alone.
        /// </summary>
        public async Task DeleteFolder(string folderid)
        {
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            var myData = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("folderid",folderid)
        };
            var q = await new FormUrlEncodedContent(myData).ReadAsStringAsync();


            string url = string.Format("{0}/{1}/?{2}", "MOOC/Folder", "DeleteFolder", q);
            var response = await client.DeleteAsync(new Uri(webApiUri, url));
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// The folder id goes in the query string and the new title goes in a JSON body, sent with
        /// PUT to MOOC/Folder/PutFolder.
        /// </summary>
        public async Task PutFolder(string folderid, string newtitle)
        {
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            var myData = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("folderid",folderid)
        };
            var q = await new FormUrlEncodedContent(myData).ReadAsStringAsync();


            string url = string.Format("{0}/{1}/?{2}", "MOOC/Folder", "PutFolder", q);

            // Only NewTitle is set; any other properties of the model are serialized with their
            // default values.
            var postFolderModel = new JsonPutFolderModel();
            postFolderModel.NewTitle = newtitle;
            var jsonString = JsonConvert.SerializeObject(postFolderModel);
            var response = await client.PutAsync(
                new Uri(webApiUri, url),
                new StringContent(jsonString, Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Sends PUT MOOC/Folder/MoveFolderUp with both ids in the query and no body; where the
        /// folder ends up is decided by the server.
        /// </summary>
        public async Task MoveFolderUp(String parentid, string folderid)
        {
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            // The folder id is sent under the name "itemid", so the query reads
            // "parentid=...&itemid=...", keeping the pair order of this list.
            var myData = new List<KeyValuePair<string, string>>()
        {
 			new KeyValuePair<string, string>("parentid",parentid),
            new KeyValuePair<string, string>("itemid",folderid)
        };
            var q = await new FormUrlEncodedContent(myData).ReadAsStringAsync();


            string url = string.Format("{0}/{1}/?{2}", "MOOC/Folder", "MoveFolderUp", q);


            // PutAsync is given null content, so the request carries no body and everything the
            // server needs is in the query.
            var response = await client.PutAsync(
                new Uri(webApiUri, url),
                null);
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Mirror of MoveFolderUp, differing only in the action name MoveFolderDown.
        /// </summary>
        public async Task MoveFolderDown(String parentid, string folderid)
        {
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            var myData = new List<KeyValuePair<string, string>>()
        {
 			new KeyValuePair<string, string>("parentid",parentid),
            new KeyValuePair<string, string>("itemid",folderid)   
		};
            var q = await new FormUrlEncodedContent(myData).ReadAsStringAsync();

            string url = string.Format("{0}/{1}/?{2}", "MOOC/Folder", "MoveFolderDown", q);


            var response = await client.PutAsync(
                new Uri(webApiUri, url),
                null);
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Sets a topic's visibility. The flag picks which action is called rather than being sent
        /// as a value.
        /// </summary>
        public async Task SetTopic(string topicid, bool ispublic)
        {
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            var myData = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("topicid",topicid)
        };
            var q = await new FormUrlEncodedContent(myData).ReadAsStringAsync();
            // true sends PUT MOOC/Folder/SetTopicPublic and false sends PUT
            // MOOC/Folder/SetTopicHidden, each with only "topicid" in the query.
            string url = string.Format(
                "{0}/{1}/?{2}",
                "MOOC/Folder",
                ispublic ? "SetTopicPublic" : "SetTopicHidden",
                q);

            var response = await client.PutAsync(
                new Uri(webApiUri, url),
                null);
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Creates a course topic; order is sent unchanged as the Order of the new topic, so it is up
        /// to the caller to pick a position consistent with existing siblings.
        /// </summary>
        public async Task NewCourseTopic(string courseid, int order, string newtitle)
        {
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            var myData = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("courseid",courseid)
        };
            var q = await new FormUrlEncodedContent(myData).ReadAsStringAsync();

            // Posts to AddCourseTopic; NewSpecialTopic posts the same query and body shape to
            // AddSpecialTopic instead.
            string url = string.Format(
                "{0}/{1}/?{2}",
                "MOOC/Folder",
                "AddCourseTopic",
                q);

            // Title and Order are the only fields set in the POST body; the course id travels in
            // the query string.
            var postFolderModel = new JsonPostFolderModel();
            postFolderModel.Title = newtitle;
            postFolderModel.Order = order;
            var jsonString = JsonConvert.SerializeObject(postFolderModel);
            var response = await client.PostAsync(
                new Uri(webApiUri, url),
                new StringContent(jsonString, Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Identical to NewCourseTopic except for the action AddSpecialTopic, and order is likewise
        /// sent unchanged.
        /// </summary>
        public async Task NewSpecialTopic(string courseid, int order, string newtitle)
        {
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            var myData = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("courseid",courseid)
        };
            var q = await new FormUrlEncodedContent(myData).ReadAsStringAsync();

            string url = string.Format(
                "{0}/{1}/?{2}",
                "MOOC/Folder",
                "AddSpecialTopic",
                q);

            var postFolderModel = new JsonPostFolderModel();
            postFolderModel.Title = newtitle;
            postFolderModel.Order = order;
            var jsonString = JsonConvert.SerializeObject(postFolderModel);
            var response = await client.PostAsync(
                new Uri(webApiUri, url),
                new StringContent(jsonString, Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// POST MOOC/Folder/NewFolder with the given folder id in the query and the new folder's
        /// title and order in a JSON body.
        /// </summary>
        public async Task NewFolder(string folderid, int order, string newtitle)
        {
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            var myData = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("folderid",folderid)
        };
            var q = await new FormUrlEncodedContent(myData).ReadAsStringAsync();

            string url = string.Format(
                "{0}/{1}/?{2}",
                "MOOC/Folder",
                "NewFolder",
                q);

            var postFolderModel = new JsonPostFolderModel();
            postFolderModel.Title = newtitle;
            postFolderModel.Order = order;
            var jsonString = JsonConvert.SerializeObject(postFolderModel);
            var response = await client.PostAsync(
                new Uri(webApiUri, url),
                new StringContent(jsonString, Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
        }


        /// <summary>
        /// POST MOOC/Folder/NewLearningUnit with the topic id in the query and the caller's
        /// submission model as the body.
        /// </summary>
        public async Task NewLearningUnit(string topicid, JsonLearningUnitSubmitionModel submitionModel)
        {
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            var myData = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("topicid",topicid)
        };
            var q = await new FormUrlEncodedContent(myData).ReadAsStringAsync();

            string url = string.Format(
                "{0}/{1}/?{2}",
                "MOOC/Folder",
                "NewLearningUnit",
                q);

            // The caller's model is serialized as-is, with no checks or changes, so its validity
            // is the caller's responsibility.
            var jsonString = JsonConvert.SerializeObject(submitionModel);
            var response = await client.PostAsync(
                new Uri(webApiUri, url),
                new StringContent(jsonString, Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
        }


        /// <summary>
        /// Same body as NewLearningUnit, but sent with PUT to EditLearningUnit and keyed by the
        /// learning unit id instead of the topic id.
        /// </summary>
        public async Task EditLearningUnit(string learningunitid, JsonLearningUnitSubmitionModel submitionModel)
        {
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            var myData = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("learningunitid",learningunitid)
        };
            var q = await new FormUrlEncodedContent(myData).ReadAsStringAsync();

            string url = string.Format(
                "{0}/{1}/?{2}",
                "MOOC/Folder",
                "EditLearningUnit",
                q);

            var jsonString = JsonConvert.SerializeObject(submitionModel);
            var response = await client.PutAsync(
                new Uri(webApiUri, url),
                new StringContent(jsonString, Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
        }


        /// <summary>
        /// Converts the file model to its post form, then POSTs it as JSON to
        /// MOOC/File/AddFileToFolder.
        /// </summary>
        public async Task AddFileToFolder(string parentid, FileModel fileModel, string username)
        {
            // The conversion runs before the base URI is parsed or any request is sent, so an
            // exception from FillWithFileModel means nothing reached the server.
            JsonFilePostModel fileJsonPostModel = new JsonFilePostModel();
            fileJsonPostModel.FillWithFileModel(fileModel, username);
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            // The parentid argument is sent under the query name "folderid".
            var myData = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("folderid",parentid)
        };
            var q = await new FormUrlEncodedContent(myData).ReadAsStringAsync();
            string url = string.Format(
                "{0}/{1}/?{2}",
                "MOOC/File",
                "AddFileToFolder",
                q);

            var jsonString = JsonConvert.SerializeObject(fileJsonPostModel);
            var response = await client.PostAsync(
                new Uri(webApiUri, url),
                new StringContent(jsonString, Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Sends DELETE with the file id in the query; only the status code is checked.
        /// </summary>
        public async Task DeleteFolderFile(string fileid)
        {
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            var myData = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("fileid",fileid)
        };
            var q = await new FormUrlEncodedContent(myData).ReadAsStringAsync();


            // The delete goes to the Folder controller's DeleteFile action, not to the File
            // controller used by AddFileToFolder.
            string url = string.Format("{0}/{1}/?{2}", "MOOC/Folder", "DeleteFile", q);
            var response = await client.DeleteAsync(new Uri(webApiUri, url));
            response.EnsureSuccessStatusCode();
        }


    }
}
