/*
 * Holds the fixed keys under which view regions are named; each key's text matches its field name,
 * so code that registers a view and code that looks the region up use the same string.
 */
namespace Client.Infrastructure
{
    public class RegionNames
    {
        /// <summary>
        /// The fields are static readonly rather than const, so other assemblies read each value at
        /// run time instead of copying it in when they compile.
        /// </summary>
        public static readonly string UserControlPanelRegion = "UserControlPanelRegion";
        public static readonly string SpinnerRegion = "SpinnerRegion";
        public static readonly string ErrorReportRegion = "ErrorReportRegion";
        public static readonly string MainRegion = "MainRegion";
        public static readonly string CourseMainPageTabContentRegion = "CourseMainPageTabContentRegion";
        public static readonly string ContextMenuRegion = "ContextMenuRegion";
        public static readonly string MoocContentRegion = "MoocContentRegion";
        public static readonly string CloudDiskContentRegion = "CloudDiskContentRegion"; 
        public static readonly string CourseCenterTabRegion = "CourseCenterTabRegion"; 
        public static readonly string ChatRoomRegion = "ChatRoomRegion"; 
        }
}
