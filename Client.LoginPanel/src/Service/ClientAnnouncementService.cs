using Client.Infrastructure.ServiceInterface;

namespace Client.LoginPanel.Service
{
    /// <summary>
    /// Client announcements; the login panel reads none yet.
    /// </summary>
    public class ClientAnnouncementService : IClientAnnouncementService
    {
    }
}
