// Stand-in for the MOOC web API's course-centre routes: my courses, departments, curricula and their courses, a
// course's detail, join / manager join / exit, and the course-info edit (MotifyCourseInfo, as the client spells it).
public static class CourseCenterRoutes
{
    public record CourseInfoChange(string Title, string IconUrl, string Description, string ChiefTeacherId,
        string SyllabusFileId, string CalendarFileId, string TeacherIntroFileId);

    /// <summary>A course as the client's CourseModel reads it, with the user's role in it.</summary>
    public static object CourseOf(Store store, Course c, string userName) => new
    {
        c.Id, c.Title, c.IconUrl, userRole = store.RoleOf(c, userName), c.ProviderDomain, c.TermCode, c.ChiefTeacherId,
        chiefTeacherName = store.Users.FirstOrDefault(u => u.UserName == c.ChiefTeacherId)?.RealName
    };

    public static void Map(WebApplication app, Store store)
    {
        IResult Courses(HttpContext ctx, Func<Course, bool> which)
        {
            var user = store.UserOf(ctx);
            lock (store.Lock)
                return Results.Json(store.Courses.Where(which).Select(c => CourseOf(store, c, user.UserName)).ToList());
        }

        app.MapGet("/MOOC/CourseCenter/MyCourses", (HttpContext ctx, string termcode) =>
        {
            var user = store.UserOf(ctx);
            return Courses(ctx, c => c.TermCode == termcode && c.Members.Any(m => m.UserId == user.UserName));
        });

        app.MapGet("/MOOC/CourseCenter/Departments", (string reignid) =>
        {
            lock (store.Lock)
                return Results.Json(store.Departments.Where(d => d.ReignId == reignid).Select(d => new { d.Code, d.Name }).ToList());
        });

        app.MapGet("/MOOC/CourseCenter/DepartmentCurricula", (string departmentcode) =>
        {
            lock (store.Lock)
                return Results.Json(store.Departments.Where(d => d.Code == departmentcode).SelectMany(d => d.Curricula).ToList());
        });

        app.MapGet("/MOOC/CourseCenter/CurriculumCourses", (HttpContext ctx, string reignid, string termcode, string curriculumid) =>
            Courses(ctx, c => c.ProviderDomain == reignid && c.TermCode == termcode && c.CurriculumId == curriculumid));

        // The client sends the department's code as departmentid.
        app.MapGet("/MOOC/CourseCenter/DepartmentCourses", (HttpContext ctx, string reignid, string termcode, string departmentid) =>
            Courses(ctx, c => c.ProviderDomain == reignid && c.TermCode == termcode && c.DepartmentCode == departmentid));

        app.MapGet("/MOOC/Course/Detail", (string courseid) =>
        {
            lock (store.Lock)
            {
                var c = store.Courses.FirstOrDefault(x => x.Id == courseid);
                if (c == null) return Results.NotFound();
                return Results.Json(new
                {
                    c.Description, teacherIntroFileID = c.TeacherIntroFileId, calendarFileID = c.CalendarFileId, syllabusFileID = c.SyllabusFileId,
                    teachers = c.Members.Where(m => m.Role == "Teacher")
                        .Select(m => new { id = m.UserId, name = store.Users.FirstOrDefault(u => u.UserName == m.UserId)?.RealName, m.Role })
                });
            }
        });

        // Join adds the user as a student (in the user's own class, else ""), a manager's join as the course's administrator;
        // exit removes the member.
        IResult Membership(HttpContext ctx, string courseid, string role)
        {
            var user = store.UserOf(ctx);
            lock (store.Lock)
            {
                var c = store.Courses.FirstOrDefault(x => x.Id == courseid);
                if (c == null) return Results.NotFound();
                c.Members.RemoveAll(m => m.UserId == user.UserName);
                if (role != null) c.Members.Add(new CourseMember { UserId = user.UserName, Role = role, ClassCode = role == "Student" ? user.ClassCode ?? "" : null });
                return Results.Ok();
            }
        }

        app.MapPost("/MOOC/Course/Join", (HttpContext ctx, string courseid) => Membership(ctx, courseid, "Student"));
        app.MapPost("/MOOC/Course/ManagerJoin", (HttpContext ctx, string courseid) => Membership(ctx, courseid, "Administrator"));
        app.MapPost("/MOOC/Course/Exit", (HttpContext ctx, string courseid) => Membership(ctx, courseid, null));

        // Each call carries one field; the others are left out of the JSON and stay as they are.
        app.MapPut("/MOOC/CourseCenter/MotifyCourseInfo", (string courseid, CourseInfoChange change) =>
        {
            lock (store.Lock)
            {
                var c = store.Courses.FirstOrDefault(x => x.Id == courseid);
                if (c == null) return Results.NotFound();
                c.Title = change.Title ?? c.Title;
                c.IconUrl = change.IconUrl ?? c.IconUrl;
                c.Description = change.Description ?? c.Description;
                c.ChiefTeacherId = change.ChiefTeacherId ?? c.ChiefTeacherId;
                c.SyllabusFileId = change.SyllabusFileId ?? c.SyllabusFileId;
                c.CalendarFileId = change.CalendarFileId ?? c.CalendarFileId;
                c.TeacherIntroFileId = change.TeacherIntroFileId ?? c.TeacherIntroFileId;
                return Results.Ok();
            }
        });
    }
}
