/*
 * Describes the assignment tab among the course tabs: a fixed header text and the Assignment tab
 * value. When the tab is navigated to, it tells the assignment panel navigation service to show
 * the assignment list panel.
 */
using Client.CourseTabs.Assignment.Interface;
using Client.Infrastructure.ViewModelInterface;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.Events;
using Model.Behavior;

namespace Client.CourseTabs.Assignment
{
    public class AssignmentPanelViewModel : ICourseTabItemViewModel
    {
        private readonly IAssigmentPanelNavigationService _assigmentPanelNavigationService;
        public string Header {
            get { return "作业"; } 
        }

        public TabEnum Tab
        {
            get { return TabEnum.Assignment; }
        }


        public AssignmentPanelViewModel(IAssigmentPanelNavigationService assigmentPanelNavigationService)
        {
            _assigmentPanelNavigationService = assigmentPanelNavigationService;
        }

        /// <summary>
        /// Runs on every navigation to this tab, so returning to the tab shows the list panel
        /// again.
        /// </summary>
        public void OnTabNavigated()
        {
            _assigmentPanelNavigationService.GoToAssignmentListPanel();
        }
    }
}
