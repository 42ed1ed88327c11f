using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model.WebApi
{
    /// <summary>
    /// 登录用户信息
    /// </summary>
    public class UserCasInfoModel
    {
        [JsonProperty(PropertyName = "userName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "realName")]
        public string RealName { get; set; }

        [JsonProperty(PropertyName = "casRoleId")]
        public string CasRoleId { get; set; }

        /// <summary>
        /// 用户所属的教学域（ReignId）
        /// </summary>
        [JsonProperty(PropertyName = "domainParts")]
        public IEnumerable<string> DomainParts { get; set; }

        [JsonProperty(PropertyName = "additionalInfo")]
        public UserSakaiInfoModel UserAddionalInfo { get; set; }
    }

    /// <summary>
    /// 用户补充信息，登记项按属性名读写
    /// </summary>
    public class UserSakaiInfoModel
    {
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "institution")]
        public string Institution { get; set; }

        [JsonProperty(PropertyName = "interestedCourses")]
        public string InterestedCourses { get; set; }

        [JsonProperty(PropertyName = "occupation")]
        public string Occupation { get; set; }

        [JsonProperty(PropertyName = "phone")]
        public string Phone { get; set; }

        [JsonProperty(PropertyName = "position")]
        public string Position { get; set; }

        [JsonProperty(PropertyName = "qq")]
        public string Qq { get; set; }

        [JsonProperty(PropertyName = "sex")]
        public string Sex { get; set; }

        [JsonProperty(PropertyName = "wechat")]
        public string Wechat { get; set; }
    }

    /// <summary>
    /// 注册新用户
    /// </summary>
    public class UserRegistrationModel
    {
        [JsonProperty(PropertyName = "userName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "realName")]
        public string RealName { get; set; }

        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }

        [JsonProperty(PropertyName = "domainId")]
        public string DomainId { get; set; }
    }
}
