using Newtonsoft.Json;
using System.Collections.Generic;

namespace Model.WebApi
{
    /// <summary>
    /// Topic数据封装类
    /// </summary>
    public class TopicModel
    {
        /// <summary>
        /// Topic唯一标识
        /// </summary>
        [JsonProperty(PropertyName="id")]
        public string Id { get; set; }

        /// <summary>
        /// Topic父Id
        /// </summary>
        [JsonProperty(PropertyName = "parentID")]
        public string ParentId { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        [JsonProperty(PropertyName = "order")]
        public int Order { get; set; }

        /// <summary>
        /// Topic标题
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        /// <summary>
        /// 是否隐藏
        /// </summary>
        [JsonProperty(PropertyName = "hide")]
        public bool Hidden { get; set; }

        /// <summary>
        /// Topic类型
        /// </summary>
        [JsonProperty(PropertyName = "topicType")]
        public TopicTyepEnum TopicType { get; set; }

        /// <summary>
        /// LearningUnit列表
        /// </summary>
        [JsonProperty(PropertyName = "moduleList")]
        public List<LearningUnitModel> LearningUnits { get; set; }
    }

    /// <summary>
    /// LearningUnit数据封装类
    /// </summary>
    public class LearningUnitModel
    {
        /// <summary>
        /// LearningUnit唯一标识
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// LearningUnit父Id
        /// </summary>
        [JsonProperty(PropertyName = "parentID")]
        public string ParentId { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        [JsonProperty(PropertyName = "order")]
        public int Order { get; set; }

        /// <summary>
        /// LearningUnit标题
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        /// <summary>
        /// 导航
        /// </summary>
        [JsonProperty(PropertyName = "guidance")]
        public string Guidance { get; set; }

        /// <summary>
        /// 导航附件
        /// </summary>
        [JsonProperty(PropertyName = "guidanceAttachment")]
        public string GuidanceAttachment { get; set; }

        /// <summary>
        /// 学时
        /// </summary>
        [JsonProperty(PropertyName = "learningTime")]
        public long LearningTime { get; set; }
    }
}
