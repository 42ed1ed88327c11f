/*
 * Turns each cloud-disk call into one HTTP request. It uses the client from the token service and
 * a path relative to MoocWebApiBase, of the form MOOC/CloudDisk/{action}/. Query form-encodes ids
 * into the query string. Put and Delete share the URL building; RenameDirectory builds its own URL
 * so it can send a JSON body. Every request calls EnsureSuccessStatusCode, so a non-success status
 * reaches the caller as an HttpRequestException.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Client.CloudDisk.Interface;
using Client.Infrastructure.ServiceInterface;
using Model.WebApi;
using Newtonsoft.Json;

namespace Client.CloudDisk.Service
{
    /// <summary>
    /// The current user's cloud disk on the MOOC web API (MOOC/CloudDisk/...). Ids travel in the
    /// query string, a new title in the JSON body.
    /// </summary>
    public class CloudDiskWebApiService : ICloudDiskWebApiService
    {
        private readonly IClientTokenService _clientTokenService;
        private readonly IHostConfigurationService _hostConfigurationService;

        public CloudDiskWebApiService(
            IClientTokenService clientTokenService,
            IHostConfigurationService hostConfigurationService)
        {
            _clientTokenService = clientTokenService;
            _hostConfigurationService = hostConfigurationService;
        }

        /// <summary>
        /// The root directory with the whole tree of directories and files below it.
        /// </summary>
        public async Task<DirectoryModel> GetCloudDiskRoot()
        {
            // The relative path resolves against this base by the usual Uri rules. The base's last
            // path segment is kept only when the base ends with a slash: a base path of "/api/"
            // gives "/api/MOOC/CloudDisk/Root/", while "/api" drops "api".
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            string url = string.Format("{0}/{1}/", "MOOC/CloudDisk", "Root");
            var response = await client.GetAsync(new Uri(webApiUri, url));
            response.EnsureSuccessStatusCode();
            var stringResult = await response.Content.ReadAsStringAsync();
            // The body carries the whole tree in one response, which the business service fills
            // into view models.
            return JsonConvert.DeserializeObject<DirectoryModel>(stringResult);
        }

        public async Task MoveFile(string fileid, string directoryid)
        {
            // Keys go into the query in the order given. For example, fileid "f1" and directoryid
            // "d2" give "MoveFile/?fileid=f1&directoryid=d2".
            await Put("MoveFile", new KeyValuePair<string, string>("fileid", fileid), new KeyValuePair<string, string>("directoryid", directoryid));
        }

        public async Task MoveDirectory(string directoryid, string destinationid)
        {
            await Put("MoveDirectory", new KeyValuePair<string, string>("directoryid", directoryid), new KeyValuePair<string, string>("destinationid", destinationid));
        }

        public async Task MoveUpDirectory(string directoryid)
        {
            await Put("MoveUpDirectory", new KeyValuePair<string, string>("directoryid", directoryid));
        }

        public async Task MoveUpFile(string fileid)
        {
            await Put("MoveUpFile", new KeyValuePair<string, string>("fileid", fileid));
        }

        public async Task RenameDirectory(string directoryid, string newtitle)
        {
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            // Only the directory id goes in the query. The new title travels in the body, so it is
            // JSON-escaped rather than form-encoded.
            string url = string.Format("{0}/{1}/?{2}", "MOOC/CloudDisk", "RenameDirectory", await Query(new KeyValuePair<string, string>("directoryid", directoryid)));
            var jsonString = JsonConvert.SerializeObject(new JsonPutFolderModel { NewTitle = newtitle });
            var response = await client.PutAsync(
                new Uri(webApiUri, url),
                new StringContent(jsonString, Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
        }

        public async Task DeleteDirectory(string directoryid)
        {
            await Delete("DeleteDirectory", new KeyValuePair<string, string>("directoryid", directoryid));
        }

        public async Task DeleteFile(string fileid)
        {
            await Delete("DeleteFile", new KeyValuePair<string, string>("fileid", fileid));
        }

        /// <summary>
        /// FormUrlEncodedContent form-encodes each key and value and joins the pairs with "&amp;";
        /// a space, for example, becomes "+". The string it returns has no leading "?", so the
        /// callers add one.
        /// </summary>
        private static async Task<string> Query(params KeyValuePair<string, string>[] keys)
        {
            return await new FormUrlEncodedContent(keys).ReadAsStringAsync();
        }

        /// <summary>
        /// A PUT with null content: all data for the change is in the query string.
        /// </summary>
        private async Task Put(string action, params KeyValuePair<string, string>[] keys)
        {
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            string url = string.Format("{0}/{1}/?{2}", "MOOC/CloudDisk", action, await Query(keys));
            var response = await client.PutAsync(new Uri(webApiUri, url), null);
            response.EnsureSuccessStatusCode();
        }

        private async Task Delete(string action, params KeyValuePair<string, string>[] keys)
        {
            Uri webApiUri = new Uri(_hostConfigurationService.MoocWebApiBase);
            var client = _clientTokenService.GetHttpClient();
            string url = string.Format("{0}/{1}/?{2}", "MOOC/CloudDisk", action, await Query(keys));
            // A DELETE has no body here, so the id travels only in the query.
            var response = await client.DeleteAsync(new Uri(webApiUri, url));
            response.EnsureSuccessStatusCode();
        }
    }
}
