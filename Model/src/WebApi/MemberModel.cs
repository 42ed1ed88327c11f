using Newtonsoft.Json;

namespace Model.WebApi
{
    /// <summary>
    /// 课堂成员
    /// </summary>
    public class MemberModel
    {
        /// <summary>
        /// 成员的用户名
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "role")]
        public UserSakaiRoleEnum Role { get; set; }
    }

    /// <summary>
    /// 课堂学生，带班级编码
    /// </summary>
    public class StudentModel : MemberModel
    {
        [JsonProperty(PropertyName = "classCode")]
        public string ClassCode { get; set; }
    }
}
