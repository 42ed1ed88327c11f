using System.Collections.ObjectModel;
using Client.Infrastructure;
using Client.Infrastructure.Configurations;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.Utilities;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModelInterface;
using Client.MoocApp.Properties;
using Microsoft.Practices.Prism.Events;
using System.Linq;
using CommonServiceLocator;

namespace Client.MoocApp
{
    public class MoocShellViewModel : ShellViewModel
    {

        private bool _isMessageCenterOpen;

        #region Parameter
        public string Title
        {
            get
            {
                // No change notification is raised, so the window shows CurrentVersion as read
                // when the binding evaluates.
                return _clientConfigurationContainer.Title + " " + CurrentVersion;
            }
        }
        private readonly IClientConfigurationContainer _clientConfigurationContainer;
        private readonly IEventAggregator _eventAggregator;
        private readonly IContextMenuViewModel _contextMenuViewModel;
        private readonly IDirectoryConstantService _directoryConstantService;

        public bool IsMessageCenterOpen
        {
            get { return _isMessageCenterOpen; }
            set
            {
                _isMessageCenterOpen = value;
                RaisePropertyChanged(() => IsMessageCenterOpen);
            }
        }

        #endregion

        public override void ShowContextMenu()
        {
            // The base menu opens only when the current item offers a context menu.
            if (_contextMenuViewModel.CurrentItem.HasContextMenuFunction)
            {
                base.ShowContextMenu();
            }
        }
        public MoocShellViewModel(IClientConfigurationContainer clientConfigurationContainer,
            IClientUserNameTokenLoader clientUserNameTokenLoader,
            IOuterBrowserUtility outerBrowserUtility,
            IEventAggregator eventAggregator,
            IContextMenuViewModel contextMenuViewModel)
        {
            _clientConfigurationContainer = clientConfigurationContainer;
            
            _eventAggregator = eventAggregator;
            _outerBrowserUtility = outerBrowserUtility;
            _contextMenuViewModel = contextMenuViewModel;
            clientUserNameTokenLoader.InitAppConfiguration();
            // The bootstrapper sets the version before it resolves the shell; Title raises no
            // change, so the window's title binding reads the version from here.
            CurrentVersion = AppConfigurationManager.ClientVersion;
            // A copy taken at construction; later changes to the container's Links do not show up
            // here.
            Links = new ObservableCollection<LinkViewModel>(_clientConfigurationContainer.Links);

            // Publishing true or false opens or closes the message-center flyout through the
            // two-way IsMessageCenterOpen binding.
            eventAggregator.GetEvent<ShowMessageCenterInvoked>().Subscribe(show => IsMessageCenterOpen = show);
        }

        /// <summary>
        /// Select is lazy, so each TaskToFinalize call is made only after the previous task
        /// completes. The base close runs only after all finish, and right away when there are
        /// none. A failing task is logged, and the later finalizers and the base close still run.
        /// </summary>
        public override async void OnCloseAffirmative()
        {
            var finalizers = ServiceLocator.Current.GetAllInstances<IFinalizer>();
            var tasks = finalizers.Select(fi => fi.TaskToFinalize());
            foreach (var task in tasks)
            {
                try
                {
                    await task;
                }
                catch (System.Exception ex)
                {
                    PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<MoocShellViewModel.OnCloseAffirmative>__________" + ex.Message.ToString());
                }
            }
            base.OnCloseAffirmative();
        }
    }
}
