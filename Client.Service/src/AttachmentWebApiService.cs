/*
 * Calls a remote web API for course attachments, either fetching one file by id or registering an
 * attachment for a course. Each call builds an absolute URI from the configured base address,
 * takes an HTTP client from the token service, URL-encodes its one query parameter, sends the
 * request, throws on a failure status, and turns the JSON body into the result model.
 */
using Client.Infrastructure.ServiceInterface;
using Model.WebApi;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Client.Service
{
    public class AttachmentWebApiService : IAttachmentWebApiService
    {
        #region CTOR
        private readonly IHostConfigurationService _hostConfigurationService;
        private readonly IClientTokenService _clientTokenService;

        public AttachmentWebApiService(
            IHostConfigurationService hostConfigurationService,
            IClientTokenService clientTokenService)
        {
            _hostConfigurationService = hostConfigurationService;
            _clientTokenService = clientTokenService;
        }
        #endregion
        #region IAttachmentWebApiService

        public async Task<FileModel> GetAttachmentFileById(string fileid)
        {
            Uri address = new Uri(_hostConfigurationService.MoocWebApiBase);

            var client = _clientTokenService.GetHttpClient();
            var queryParameters = new List<KeyValuePair<string, string>>();
            queryParameters.Add(new KeyValuePair<string, string>("fileid", fileid));


            // The form content is used only to get an encoded query string, so "fileid=a b"
            // becomes "fileid=a+b".
            var encodedItems = await new FormUrlEncodedContent(queryParameters).ReadAsStringAsync();
            var method = string.Format("{0}/{1}/?{2}", "MOOC/Attachment", "GetById", encodedItems);
            var response = await client.GetAsync(new Uri(address, method));

            // A non-success status throws HttpRequestException, so an error body is never
            // deserialized.
            response.EnsureSuccessStatusCode();

            var responseString = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<FileModel>(responseString);
        }



        public async Task<AttachmentRegistrationResult> RegisterAttachment(JsonAttachmentRegistrationModel parameter, string courseid)
        {
            Uri address = new Uri(_hostConfigurationService.MoocWebApiBase);

            var client = _clientTokenService.GetHttpClient();
            var queryParameters = new List<KeyValuePair<string, string>>();
            queryParameters.Add(new KeyValuePair<string, string>("courseid", courseid));


            var encodedItems = await new FormUrlEncodedContent(queryParameters).ReadAsStringAsync();

            // The model goes in the JSON body, while the course id travels in the query string.
            string jsonString = JsonConvert.SerializeObject(parameter);
            var method = string.Format("{0}/{1}/?{2}", "MOOC/Attachment", "Register", encodedItems);
            var response = await client.PostAsync(new Uri(address, method), new StringContent(jsonString, Encoding.UTF8, "application/json"));

            response.EnsureSuccessStatusCode();

            var responseString = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<AttachmentRegistrationResult>(responseString);
        }

        #endregion

    }
}
