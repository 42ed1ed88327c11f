/*
 * Receives the fileid JSON field that the cloud returns after an attachment is registered.
 */
using Newtonsoft.Json;

namespace Model.WebApi
{
    public class AttachmentRegistrationResult
    {
        /// <summary>
        /// 附件登记成功后产生的ID
        /// </summary>
        [JsonProperty(PropertyName = "fileid")]
        public string FileId { get; set; }
    }
}
