/*
 * Builds the JSON body that registers an uploaded attachment with the cloud system, which then
 * assigns it an ID. FillWithCloudProcessInfoModel fills the payload in one call. It copies the
 * size, MIME type and URL of both the source and the preview file from a dynamically typed upload
 * result. It also sets the uploader and title, and fixes the storage type.
 */
using Newtonsoft.Json;

namespace Model.WebApi
{
    /// <summary>
    /// 用于云端系统登记附件，云端系统按照这个接口给附件分配ID，然后按照ID存放对应附件
    /// </summary>
    public class JsonAttachmentRegistrationModel
    {
        /// <summary>
        /// 自动生成的附件标题，附件页面会使用
        /// </summary>
        [JsonProperty(PropertyName="title")]
        public string Title { get; set; }
        /// <summary>
        /// 上传者的UserName
        /// </summary>
        [JsonProperty(PropertyName="username")]
        public string UserName { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        [JsonProperty(PropertyName = "size_upload")]
        public long SizeUpload { get; set; }
        /// <summary>
        /// 预览文件大小
        /// </summary>
        [JsonProperty(PropertyName = "size_preview")]
        public long SizePreview { get; set; }
        /// <summary>
        /// 文件资源地址
        /// </summary>
        [JsonProperty(PropertyName = "url_upload")]
        public string UrlUpload { get; set; }
        /// <summary>
        /// 预览文件资源地址
        /// </summary>
        [JsonProperty(PropertyName = "url_preview")]
        public string UrlPreview { get; set; }
        /// <summary>
        /// 上传文件ContentType
        /// </summary>
        [JsonProperty(PropertyName = "type_upload")]
        public string TypeUpload { get; set; }
        /// <summary>
        /// 预览文件ContentType
        /// </summary>
        [JsonProperty(PropertyName = "type_preview")]
        public string TypePreview { get; set; }
        /// <summary>
        /// 存储空间类型，系统默认1（1:public/2:share/3:private）
        /// </summary>
        [JsonProperty(PropertyName = "storage")]
        public string Storage { get; set; }

        /// <summary>
        /// 根据CloudProcessInfoModel从云端上传返回的信息更新注册信息
        /// </summary>
        /// <param name="info">云端上传返回的信息</param>
        /// <param name="user">userName</param>
        /// <param name="title">附件标题</param>
        public void FillWithCloudProcessInfoModel(dynamic info, string user, string title)
        {
            // info is dynamic, so each member is bound at run time. A missing member or a value
            // that cannot convert to the target type throws at that point, not at compile time.
            // Members with M1x names describe the source file, and those with M2x names describe
            // the preview.
            SizeUpload = info.M12_SourceSize;
            SizePreview = info.M22_PreviewSize;
            TypeUpload = info.M13_SourceMimeType;
            TypePreview = info.M23_PreviewMimeType;
            UrlUpload = info.M11_SourceUrl;
            UrlPreview = info.M21_PreviewUrl;
            // The uploader and title come from the caller, not from info.
            UserName = user;
            Title = title;
            // Overwrites any earlier Storage value with "1", which the property's comment
            // documents as public storage.
            Storage = "1";
        }
    }
}
