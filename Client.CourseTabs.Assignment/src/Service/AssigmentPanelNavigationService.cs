/*
 * Switches the content of the assignment tab's main region between the list panel, the teacher
 * panel and the student assignment panel, using Prism region navigation by view name.
 */
using Client.CourseTabs.Assignment.Interface;
using Microsoft.Practices.Prism.Regions;

namespace Client.CourseTabs.Assignment.Service
{
    public class AssigmentPanelNavigationService : IAssigmentPanelNavigationService
    {
        private readonly IRegionManager _regionManager;

        public AssigmentPanelNavigationService(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void GoToAssignmentListPanel()
        {
            // Each method asks the region registered under Constants.AssignmentMainRegion to
            // navigate to a view name, so the name must match a view registered for navigation,
            // and the region must already exist or the indexer throws.
            _regionManager.Regions[Constants.AssignmentMainRegion].RequestNavigate("AssignmentListPanel");
        }

        public void GoToAssignmentTeacherPanel()
        {
            _regionManager.Regions[Constants.AssignmentMainRegion].RequestNavigate("AssignmentTeacherPanel");
        }

        public void GoToStudentAssignmentPanel()
        {
            _regionManager.Regions[Constants.AssignmentMainRegion].RequestNavigate("StudentAssignmentPanel");
        }
    }
}
