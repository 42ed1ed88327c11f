using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model.WebApi
{
    /// <summary>
    /// 课堂信息
    /// </summary>
    public class CourseModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "iconUrl")]
        public string IconUrl { get; set; }

        /// <summary>
        /// 当前用户在课堂中的角色
        /// </summary>
        [JsonProperty(PropertyName = "userRole")]
        public UserSakaiRoleEnum UserRole { get; set; }

        /// <summary>
        /// 提供课堂的教学域（ReignId）
        /// </summary>
        [JsonProperty(PropertyName = "providerDomain")]
        public string ProviderDomain { get; set; }

        [JsonProperty(PropertyName = "termCode")]
        public string TermCode { get; set; }

        [JsonProperty(PropertyName = "chiefTeacherId")]
        public string ChiefTeacherId { get; set; }

        [JsonProperty(PropertyName = "chiefTeacherName")]
        public string ChiefTeacherName { get; set; }
    }

    /// <summary>
    /// 课堂详细信息
    /// </summary>
    public class CourseDetailModel
    {
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "teacherIntroFileID")]
        public string TeacherFileId { get; set; }

        [JsonProperty(PropertyName = "calendarFileID")]
        public string CalendarFileId { get; set; }

        [JsonProperty(PropertyName = "syllabusFileID")]
        public string SyllabusFileId { get; set; }

        [JsonProperty(PropertyName = "teachers")]
        public IEnumerable<MemberModel> MyTeacherList { get; set; }
    }
}
