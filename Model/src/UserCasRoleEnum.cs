namespace Model
{
    /// <summary>
    /// 用户的系统角色，由 CasRoleId 不区分大小写解析；无法解析时取第一个成员 visitor。
    /// </summary>
    public enum UserCasRoleEnum
    {
        visitor,
        student,
        teacher,
        Teacher = teacher,
        Trainer,
        TeachingAssistant,
        ccnuadmin,
        SystemAdmin,
        AppAdmin,
        UR_ADMIN
    }
}
