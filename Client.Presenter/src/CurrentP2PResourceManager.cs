using System.Threading.Tasks;
using Client.Infrastructure.ServiceInterface;

namespace Client.Presenter
{
    /// <summary>
    /// The P2P resource being played. Media is played straight from the server's preview address
    /// here, so there is no P2P resource to keep.
    /// </summary>
    public class CurrentP2PResourceManager : ICurrentP2PResourceManager
    {
    }

    /// <summary>
    /// Named IFinalizer singleton for the P2P service; with no P2P resource kept there is nothing
    /// to stop.
    /// </summary>
    public class P2PServiceFinalizer : IFinalizer
    {
        public Task TaskToFinalize()
        {
            return Task.FromResult(true);
        }
    }
}
