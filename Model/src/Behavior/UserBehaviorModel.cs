using Newtonsoft.Json;

namespace Model.Behavior
{
    /// <summary>
    /// 用户行为记录：谁在何时进入或离开了什么
    /// </summary>
    public class UserBehaviorModel
    {
        [JsonProperty(PropertyName = "userName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "behavior")]
        public string Behavior { get; set; }

        [JsonProperty(PropertyName = "targetId")]
        public string TargetId { get; set; }

        /// <summary>
        /// Java 毫秒时间
        /// </summary>
        [JsonProperty(PropertyName = "time")]
        public long Time { get; set; }
    }
}
