/*
 * A courseware node in a folder tree whose actions depend on the current course's role. Entering
 * it makes the courseware current in the learning panel for users above assistant, and otherwise
 * only presents it. Viewing presents it for everyone. Delete, move and edit are allowed only above
 * assistant; each of their On overrides runs the base handler first and then the matching learning
 * panel operation. CurrentCourse is read on every call, so it must be set before any command runs
 * or any Can check is made.
 */
using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.Commands;
using Model.WebApi;

namespace Client.Infrastructure.ViewModel.Folder
{
    public class CoursewareFolderViewModel : FolderViewModel
    {
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly IPresenterService _presenterService;
        private readonly ILearningPanelBusinessService _learningPanelBusinessService;

        public CoursewareFolderViewModel(ICourseCenterBusinessService courseCenterBusinessService, IPresenterService presenterService, ILearningPanelBusinessService learningPanelBusinessService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _presenterService = presenterService;
            _learningPanelBusinessService = learningPanelBusinessService;
            // The command is built once; the role branch inside it is decided only when it runs.
            EnterCoursewareCommand = new DelegateCommand(EnterCoursware);
        }

        private void EnterCoursware()
        {
            // The role is read when the command runs, so switching the current course changes the
            // next click's behaviour.
            if (_courseCenterBusinessService.CurrentCourse.IsAboveAssistant)
            {
                _learningPanelBusinessService.UserTrySetCurrentCourseware(this);
            }
            else
            {
                _presenterService.PresentCourseware(this);
            }
        }

        public override void FillWithModel(FolderModel model)
        {
            // Only the model is stored; ParentLearningUnit and the services are left untouched.
            Model = model;
        }

        public DelegateCommand EnterCoursewareCommand { get; set; }

        /// <summary>
        /// Viewing has no role check, unlike the delete, move and edit checks below.
        /// </summary>
        public override bool CanView()
        {
            return true;
        }

        public override void OnView()
        {
            base.OnView();
            _presenterService.PresentCourseware(this);
        }

        public override string ContextMenuTitle
        {
            get
            {
                // With no model, only the prefix text is returned, so the menu title is never
                // null.
                if (Model != null)
                {
                    return "课件：" + Model.Title;
                }
                else
                {
                    return "课件：";
                }
            }
        }

        /// <summary>
        /// 父节点
        /// </summary>
        public LearningUnitViewModel ParentLearningUnit { get; set; }

        public override bool CanDelete()
        {
            // Delete, move up, move down and edit all use the same rule: allowed only when the
            // current course reports IsAboveAssistant.
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override bool CanMoveDown()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override bool CanMoveUp()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override bool CanEdit()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }



        public override void OnDelete()
        {
            // The base handler runs before the service call; the same order holds for move and
            // edit below.
            base.OnDelete();
            _learningPanelBusinessService.DeleteCourseware(this);
        }

        public override void OnMoveDown()
        {
            base.OnMoveDown();
            _learningPanelBusinessService.MoveDownCourseware(this);
        }

        public override void OnMoveUp()
        {
            base.OnMoveUp();
            _learningPanelBusinessService.MoveUpCourseware(this);
        }

        public override void OnEdit()
        {
            base.OnEdit();
            _learningPanelBusinessService.RenameCourseware(this);
        }
    }
}
