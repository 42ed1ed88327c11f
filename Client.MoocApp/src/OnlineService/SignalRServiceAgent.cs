/*
 * Three announcement calls on the MOOC hub, all through the token service's proxy. Each method
 * returns the hub invocation's task directly without awaiting it, so errors surface only when the
 * caller awaits.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Client.Infrastructure.ServiceInterface;
using Model;

namespace Client.OnlineService
{
    /// <summary>
    /// Lists, edits and deletes academic-office announcements through the MOOC hub.
    /// </summary>
    public class SignalRServiceAgent : ISignalRServiceAgent
    {
        private readonly IClientTokenService _clientTokenService;

        public SignalRServiceAgent(IClientTokenService clientTokenService)
        {
            _clientTokenService = clientTokenService;
        }

        public Task<IEnumerable<WeiXinAnnouncement>> GetAnnouncements(int page)
        {
            // The page number is passed unchanged; its base and page size are whatever the hub
            // method applies.
            return _clientTokenService.GetMoocHubProxy().Invoke<IEnumerable<WeiXinAnnouncement>>("GetAnnouncements", page);
        }

        public Task EditAnnouncement(WeiXinAnnouncement announcement)
        {
            // Sends the whole announcement object to the hub method EditAnnouncement. No result
            // comes back beyond completion of the task.
            return _clientTokenService.GetMoocHubProxy().Invoke("EditAnnouncement", announcement);
        }

        public Task DeleteAnnouncement(string announcementId)
        {
            // Only the announcement id is sent for deletion.
            return _clientTokenService.GetMoocHubProxy().Invoke("DeleteAnnouncement", announcementId);
        }
    }
}
