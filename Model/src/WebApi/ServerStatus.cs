using Newtonsoft.Json;

namespace Model.WebApi
{
    /// <summary>
    /// 服务器状态：服务版本与客户端的 ServerConstants.ServiceGuid 不同时，服务器正在维护
    /// </summary>
    public class ServerStatus
    {
        [JsonProperty(PropertyName = "serviceVersion")]
        public string ServiceVersion { get; set; }
    }
}
