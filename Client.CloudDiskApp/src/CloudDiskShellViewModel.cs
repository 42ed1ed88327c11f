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
        /// Select is lazy, so each finalizer starts only after the previous task completes. A
        /// failing task is logged, and the later finalizers and the base call still run.
        /// </summary>
        public override async void OnCloseAffirmative()
        {
            var instances = ServiceLocator.Current.GetAllInstances<IFinalizer>();

            foreach (Task task in instances.Select(fi => fi.TaskToFinalize()))
            {
                try
                {
                    await task;
                }
                catch (System.Exception ex)
                {
                    PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<CloudDiskShellViewModel.OnCloseAffirmative>__________" + ex.Message.ToString());
                }
            }
            base.OnCloseAffirmative();
        }
    }
}
