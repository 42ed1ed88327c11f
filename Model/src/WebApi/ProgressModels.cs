using Newtonsoft.Json;

namespace Model.WebApi
{
    /// <summary>
    /// 课堂成员的学习时长（秒）
    /// </summary>
    public class CourseMemeberProgressModel
    {
        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }

        [JsonProperty(PropertyName = "courseTotalSeconds")]
        public long CourseTotalSeconds { get; set; }
    }

    /// <summary>
    /// 一个成员在课堂的学习时长（秒）
    /// </summary>
    public class CourseOneMemeberProgressModel
    {
        [JsonProperty(PropertyName = "courseTotalSeconds")]
        public long CourseTotalSeconds { get; set; }
    }

    /// <summary>
    /// 一个成员在学习单元的学习时长（秒）
    /// </summary>
    public class LearningUnitProgressModel
    {
        [JsonProperty(PropertyName = "learningUnitId")]
        public string LearningUnitId { get; set; }

        [JsonProperty(PropertyName = "unitTotalSeconds")]
        public long UnitTotalSeconds { get; set; }
    }
}
