using Newtonsoft.Json;

namespace Model.WebApi
{
    /// <summary>
    /// 云端文件（附件）信息
    /// </summary>
    public class FileModel : IdItem
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "size")]
        public long Size { get; set; }

        [JsonProperty(PropertyName = "sizePreview")]
        public int SizePreview { get; set; }

        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }

        [JsonProperty(PropertyName = "urlPreview")]
        public string UrlPreview { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "typePreview")]
        public string TypePreview { get; set; }
    }
}
