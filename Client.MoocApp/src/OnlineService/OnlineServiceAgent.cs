/*
 * Asks the MOOC hub, through the token service's hub proxy, which users of a course are online.
 * The result is the hub's list of strings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Client.Infrastructure.ServiceInterface;

namespace Client.OnlineService
{
    /// <summary>
    /// Asks the MOOC hub which users of a course are connected.
    /// </summary>
    public class OnlineServiceAgent : IOnlineServiceAgent
    {
        private readonly IClientTokenService _clientTokenService;

        public OnlineServiceAgent(IClientTokenService clientTokenService)
        {
            _clientTokenService = clientTokenService;
        }

        public Task<IEnumerable<string>> GetCouresOnlineUsers(string courseId)
        {
            // Calls the hub method GetCourseOnlineUsers with the course id. The task is returned
            // unawaited, so failures appear when the caller awaits it.
            return _clientTokenService.GetMoocHubProxy().Invoke<IEnumerable<string>>("GetCourseOnlineUsers", courseId);
        }
    }
}
