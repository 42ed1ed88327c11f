using Newtonsoft.Json;

namespace Model
{
    /// <summary>
    /// 开课单位
    /// </summary>
    public class DepartmentModel
    {
        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// 开课单位的课程
    /// </summary>
    public class CurriculumModel
    {
        [JsonProperty(PropertyName = "curriculumId")]
        public string CurriculumId { get; set; }

        [JsonProperty(PropertyName = "curriculumName")]
        public string CurriculumName { get; set; }
    }
}
