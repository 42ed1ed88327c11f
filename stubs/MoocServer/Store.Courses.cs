// Stand-in server data shared by the course areas: departments with their curricula, and courses with their members.
// Other areas keep their own lists keyed by course id (catalog, assignments…).
public partial class Store
{
    public List<Department> Departments { get; set; } = new();

    public List<Course> Courses { get; set; } = new();

    /// <summary>The user's role in the course, as the client's UserSakaiRoleEnum names it.</summary>
    public string RoleOf(Course course, string userName) =>
        course.Members.FirstOrDefault(m => m.UserId == userName)?.Role ?? "COURSE_INVISIABLE";
}

public class Department
{
    public string Code { get; set; }
    public string Name { get; set; }
    public string ReignId { get; set; }
    public List<Curriculum> Curricula { get; set; } = new();
}

public class Curriculum
{
    public string CurriculumId { get; set; }
    public string CurriculumName { get; set; }
}

public class Course
{
    public string Id { get; set; }
    public string Title { get; set; }
    public string IconUrl { get; set; }
    /// <summary>Reign (teaching domain) id.</summary>
    public string ProviderDomain { get; set; }
    public string TermCode { get; set; }
    public string DepartmentCode { get; set; }
    public string CurriculumId { get; set; }
    public string ChiefTeacherId { get; set; }
    public string Description { get; set; }
    public string SyllabusFileId { get; set; }
    public string CalendarFileId { get; set; }
    public string TeacherIntroFileId { get; set; }
    public List<CourseMember> Members { get; set; } = new();
}

public class CourseMember
{
    public string UserId { get; set; }
    /// <summary>Teacher, Assistant, Student or Visitor.</summary>
    public string Role { get; set; }
    public string ClassCode { get; set; }
}
