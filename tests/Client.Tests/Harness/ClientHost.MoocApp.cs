using Client.BehaviorReporter;
using Client.OnlineService;
using Unity;

namespace Client.Tests.Harness
{
    public partial class ClientHost
    {
        /// <summary>
        /// The MOOC client's own modules that name no view run here as its module manager runs them.
        /// </summary>
        partial void RegisterMoocApp(IUnityContainer c)
        {
            c.Resolve<OnlineServiceModule>().Initialize();
            c.Resolve<BehaviorReporterModule>().Initialize();
        }
    }
}
