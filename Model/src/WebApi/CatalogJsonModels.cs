using Newtonsoft.Json;

namespace Model.WebApi
{
    /// <summary>
    /// 新建或编辑学习单元
    /// </summary>
    public class JsonLearningUnitSubmitionModel
    {
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "guidance")]
        public string Guidance { get; set; }

        [JsonProperty(PropertyName = "learningTime")]
        public long LearningTime { get; set; }

        [JsonProperty(PropertyName = "guidanceAttachment")]
        public string GuidanceAttachment { get; set; }
    }

    /// <summary>
    /// 新建文件夹（主题、专题、课件、活动、扩展资源）
    /// </summary>
    public class JsonPostFolderModel
    {
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "order")]
        public int Order { get; set; }
    }

    /// <summary>
    /// 重命名文件夹
    /// </summary>
    public class JsonPutFolderModel
    {
        [JsonProperty(PropertyName = "newTitle")]
        public string NewTitle { get; set; }
    }
}
