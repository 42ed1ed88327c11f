namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 客户端公告
    /// </summary>
    public interface IClientAnnouncementService
    {
    }
}
