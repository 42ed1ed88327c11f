namespace Model
{
    /// <summary>
    /// 用户在课堂中的角色。成员按权限从低到高排列，IsAbove/IsBelow 按数值比较；
    /// 同一角色的各种写法是同一个值。
    /// </summary>
    public enum UserSakaiRoleEnum
    {
        /// <summary>
        /// 不是课堂成员
        /// </summary>
        COURSE_INVISIABLE,
        Visitor,
        visitor = Visitor,
        reviewer,
        superviser,
        Student,
        student = Student,
        OWNER_STUDENT = Student,
        Assistant,
        TeachingAssistant = Assistant,
        ta = Assistant,
        TA = Assistant,
        Teacher,
        professor = Teacher,
        Instructor = Teacher,
        DepartmentAssistant,
        Provisioned,
        Administrator
    }
}
