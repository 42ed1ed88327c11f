using Newtonsoft.Json;

namespace Model
{
    /// <summary>
    /// Course信息更改API接口参数Model
    /// </summary>
    public class JsonCourseInfoModificationModel
    {
        /// <summary>
        /// 课程标题
        /// </summary>
        [JsonProperty(PropertyName = "title", NullValueHandling = NullValueHandling.Ignore)]
        public string Title { get; set; }

        /// <summary>
        /// 图标地址
        /// </summary>
        [JsonProperty(PropertyName = "iconUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string IconUrl { get; set; }

        /// <summary>
        /// 课程描述
        /// </summary>
        [JsonProperty(PropertyName = "description", NullValueHandling = NullValueHandling.Ignore)]
        public string Description { get; set; }

        /// <summary>
        /// 主讲教师ID
        /// </summary>
        [JsonProperty(PropertyName = "chiefTeacherId", NullValueHandling = NullValueHandling.Ignore)]
        public string ChiefTeacherId { get; set; }

        /// <summary>
        /// 站点快照
        /// </summary>
        [JsonProperty(PropertyName = "siteSnapshot", NullValueHandling = NullValueHandling.Ignore)]
        public string SiteSnapshot { get; set; }

        /// <summary>
        /// 教学大纲文件ID
        /// </summary>
        [JsonProperty(PropertyName = "syllabusFileID", NullValueHandling = NullValueHandling.Ignore)]
        public string SyllabusFileId { get; set; }

        /// <summary>
        /// 教学日历文件ID
        /// </summary>
        [JsonProperty(PropertyName = "calendarFileID", NullValueHandling = NullValueHandling.Ignore)]
        public string CalendarFileId { get; set; }

        /// <summary>
        /// 教师介绍文件ID
        /// </summary>
        [JsonProperty(PropertyName = "teacherIntroFileID", NullValueHandling = NullValueHandling.Ignore)]
        public string TeacherIntroFileId { get; set; }
    }
}
