using System.Linq;
using System.Threading.Tasks;
using CommonServiceLocator;
using Client.Infrastructure.Configurations;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModelInterface;

namespace Client.CloudDiskApp
{
    public class CloudDiskShellViewModel : ShellViewModel
    {
        public CloudDiskShellViewModel(
            IOuterBrowserUtility outerBrowserUtility,
            IClientUserNameTokenLoader clientUserNameTokenLoader
            )
        {
            // This runs when the shell is resolved, before the bootstrapper sets CurrentVersion.
            clientUserNameTokenLoader.InitAppConfiguration();
            _outerBrowserUtility = outerBrowserUtility;
            // The bootstrapper sets the version before it resolves the shell; Title raises no
            // change, so the window's title binding reads the version from here.
            CurrentVersion = AppConfigurationManager.ClientVersion;
        }

        public string Title
        {
            get { return "云盘 " + CurrentVersion; }
        }

        /// <summary>
        /// Select is lazy, so each finalizer starts only after the previous task completes. If any
        /// task fails, the base call is skipped.
        /// </summary>
        public override async void OnCloseAffirmative()
        {
            var instances = ServiceLocator.Current.GetAllInstances<IFinalizer>();

            foreach (Task task in instances.Select(fi => fi.TaskToFinalize()))
            {
                await task;
            }
            base.OnCloseAffirmative();
        }
    }
}
