// Stand-in for the MOOC web API's member and progress routes: a course's members and students (Store.Courses.cs),
// and the students' learning time summed per learning unit and per course (Store.Learning.cs).
public static class CourseMemberRoutes
{
    static long SecondsOf(Store store, string courseId, string userId, string unitId = null) =>
        store.Progress.Where(p => p.CourseId == courseId && p.UserId == userId && (unitId == null || p.LearningUnitId == unitId)).Sum(p => p.Seconds);

    public static void Map(WebApplication app, Store store)
    {
        app.MapGet("/MOOC/CourseMember/GetAll", (string courseid) =>
        {
            lock (store.Lock)
            {
                var course = store.Courses.FirstOrDefault(c => c.Id == courseid);
                return course == null ? Results.NotFound() : Results.Json(course.Members.Select(m => new
                {
                    id = m.UserId, name = store.Users.FirstOrDefault(u => u.UserName == m.UserId)?.RealName, role = m.Role
                }).ToList());
            }
        });

        app.MapGet("/MOOC/CourseMember/GetCourseStudents", (string courseid) =>
        {
            lock (store.Lock)
            {
                var course = store.Courses.FirstOrDefault(c => c.Id == courseid);
                return course == null ? Results.NotFound() : Results.Json(course.Members.Where(m => m.Role == "Student").Select(m => new
                {
                    id = m.UserId, name = store.Users.FirstOrDefault(u => u.UserName == m.UserId)?.RealName, role = m.Role, classCode = m.ClassCode
                }).ToList());
            }
        });

        // The course's term is the course's own (termcode is sent as well).
        app.MapGet("/MOOC/Progress/GetCourse", (string courseid) =>
        {
            lock (store.Lock)
            {
                var course = store.Courses.FirstOrDefault(c => c.Id == courseid);
                return course == null ? Results.NotFound() : Results.Json(course.Members.Where(m => m.Role == "Student")
                    .Select(m => new { userId = m.UserId, courseTotalSeconds = SecondsOf(store, courseid, m.UserId) }).ToList());
            }
        });

        app.MapGet("/MOOC/Progress/GetOne", (string studentid, string courseid) =>
        {
            lock (store.Lock) return Results.Json(new { courseTotalSeconds = SecondsOf(store, courseid, studentid) });
        });

        app.MapGet("/MOOC/Progress/LearningUnit", (string studentid, string courseid) =>
        {
            lock (store.Lock)
                return Results.Json(store.Progress.Where(p => p.CourseId == courseid && p.UserId == studentid).Select(p => p.LearningUnitId).Distinct()
                    .Select(unit => new { learningUnitId = unit, unitTotalSeconds = SecondsOf(store, courseid, studentid, unit) }).ToList());
        });
    }
}
