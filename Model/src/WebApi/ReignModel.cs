using System.Collections.Generic;

namespace Model.WebApi
{
    /// <summary>
    /// 教学域：可用的课堂中心模块、课堂页签、课堂链接和用户登记项
    /// </summary>
    public class ReignModel
    {
        public string ReignId { get; set; }
        public string ReignName { get; set; }
        public bool AllowRegister { get; set; }
        public List<string> CourseCenterModules { get; set; }
        public List<string> CourseLinks { get; set; }
        public List<string> CourseTabModules { get; set; }
        public List<string> UserShowingProperties { get; set; }
        public List<string> UserSubmitProperties { get; set; }
    }
}
