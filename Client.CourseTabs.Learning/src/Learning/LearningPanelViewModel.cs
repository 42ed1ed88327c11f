/*
 * Provides the learning tab's view model: a fixed header text, the LearningTab enum value, two
 * services injected through the constructor, and a busy flag with change notification.
 * OnTabNavigated has an empty body, so nothing happens when the tab is navigated to.
 */
using Client.Infrastructure.ViewModelInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.Events;
using Model.Behavior;
using Client.Infrastructure.GlobalEvent;
using Microsoft.Practices.Prism.ViewModel;
using Model;
using Microsoft.Practices.Prism.Commands;
using Client.Infrastructure.ViewModel.File;
using Client.Infrastructure;
using Client.Infrastructure.ViewModel.Folder;
using Client.Infrastructure.Exceptions;

namespace Client.CourseTabs.Learning.Learning
{
    public class LearningPanelViewModel : NotificationObject, ICourseTabItemViewModel, ITabItemViewModel, IBusy
    {
        private readonly IClientReportingService _clientReportingService;
        private readonly ILearningPanelBusinessService _learningPanelBusinessService;

        public string Header
        {
            get { return "资源"; }
        }

        public TabEnum Tab
        {
            get { return TabEnum.LearningTab; }
        }

        public LearningPanelViewModel(IClientReportingService clientReportingService, ILearningPanelBusinessService learningPanelBusinessService)
        {
            _clientReportingService = clientReportingService;
            _learningPanelBusinessService = learningPanelBusinessService;
        }

        public void OnTabNavigated()
        {
            
        }

        private bool _isBusy;
        /// <summary>
        /// Only this class can change IsBusy. Views are notified on every assignment, including one
        /// that repeats the current value, because the setter has no equality check.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            private set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }
    }
}
