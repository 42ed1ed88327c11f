using System.Collections.Generic;
using System.Threading.Tasks;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 通过 SignalR 按页获取、修改和删除教务处公告
    /// </summary>
    public interface ISignalRServiceAgent
    {
        Task<IEnumerable<Model.WeiXinAnnouncement>> GetAnnouncements(int page);
        Task EditAnnouncement(Model.WeiXinAnnouncement announcement);
        Task DeleteAnnouncement(string announcementId);
    }
}
