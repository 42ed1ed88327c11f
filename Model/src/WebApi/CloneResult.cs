using Newtonsoft.Json;

namespace Model.WebApi
{
    /// <summary>
    /// 克隆课堂结构的结果：复制的主题数和专题数
    /// </summary>
    public class CloneResult
    {
        [JsonProperty(PropertyName = "chapterCount")]
        public int ChapterCount { get; set; }

        [JsonProperty(PropertyName = "specialCount")]
        public int SpecialCount { get; set; }
    }
}
