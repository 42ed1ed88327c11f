using Client.Infrastructure.ServiceInterface;
using PublishLogger;

namespace Client.LoginPanel
{
    /// <summary>
    /// Holds the client token service; it has no members of its own beyond the constructor.
    /// </summary>
    public class SignalRFinalizer:IFinalizer
    {

        private readonly IClientTokenService _clientTokenService;

        public SignalRFinalizer(IClientTokenService clientTokenService)
        {
            _clientTokenService = clientTokenService;
        }
    }
}
