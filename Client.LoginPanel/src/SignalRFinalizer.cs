using System;
using System.Threading.Tasks;
using Client.Infrastructure.ServiceInterface;
using PublishLogger;

namespace Client.LoginPanel
{
    /// <summary>
    /// Stops the hub connection of the client token service when the client exits.
    /// </summary>
    public class SignalRFinalizer:IFinalizer
    {

        private readonly IClientTokenService _clientTokenService;

        public SignalRFinalizer(IClientTokenService clientTokenService)
        {
            _clientTokenService = clientTokenService;
        }

        /// <summary>
        /// Runs on a worker thread; a failure is logged, so the finalizers after this one still run.
        /// </summary>
        public Task TaskToFinalize()
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    _clientTokenService.StopConnection();
                }
                catch (Exception ex)
                {
                    LogCls.WriteLog(LogCls.LogPath, "<SignalRFinalizer.TaskToFinalize>__________" + ex.Message.ToString());
                }
            });
        }
    }
}
