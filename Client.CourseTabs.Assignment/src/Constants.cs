/*
 * Holds the assignment main region name as a shared string.
 */
namespace Client.CourseTabs.Assignment
{
    public class Constants
    {
        public static readonly string AssignmentMainRegion = "AssignmentMainRegion";

    }
}
