namespace Client.Infrastructure.Configurations
{
    /// <summary>
    /// 当前运行的客户端。云课堂客户端的各种叫法是同一个值。
    /// </summary>
    public enum AppEnum
    {
        Mooc,
        MOOC = Mooc,
        MoocPlatform = Mooc,
        MoocAssistant = Mooc,
        Teacher = Mooc,
        CloudDisk,
        TeacherClient
    }
}
