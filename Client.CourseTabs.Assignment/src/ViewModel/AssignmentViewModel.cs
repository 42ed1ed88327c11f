/*
 * Wraps an assignment model for the course's assignment views and for a context menu, adding a
 * day-based overdue check, a menu title and an attachment list. FillWithModel sets the model, and
 * IsOverDated and ContextMenuTitle are computed from it on every read.
 */
using Client.CourseTabs.Assignment.Interface;
using Client.Infrastructure;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModel.File;
using Model;
using Model.WebApi;
using Client.Infrastructure.ServiceInterface;
using System.Collections.ObjectModel;

namespace Client.CourseTabs.Assignment.ViewModel
{
    public class AssignmentViewModel : Client.Infrastructure.ContextMenuOperationBase.ContextMenuItem
    {
        #region Field

        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly ICourseAssignmentBusinessService _courseAssignmentBusinessService;
        #endregion

        #region Property

        public AssignmentDetailModel DetailModel { get; set; }

        // 当前课程
        public CourseViewModel CurrentCourse
        {
            get { return _courseCenterBusinessService.CurrentCourse; }
        }

        // 作业是否已经过期
        public bool IsOverDated
        {
            get
            {
                // 以天为单位进行判别.
                var date = Model.EndTime.ConvertFromJavaLong().Date;
                // The end time is cut to midnight of its day and one day is added, so the
                // assignment stays open through its whole last day. An end of 15:00 on day D gives
                // a limit of 00:00 on day D+1, so local time 23:59 on D is not overdue and 00:01
                // on D+1 is. Model must be set first, or this throws.
                var endTime = date + System.TimeSpan.FromDays(1);
                var nowTime = System.DateTime.Now;
                if (nowTime > endTime)
                {
                    return true;
                }
                return false;
            }
        }
        // 作业模型
        public AssignmentModel Model { get; set; }
        // 作业的附件
        public ObservableCollection<AssignmentAttachmentFileViewModel> AttachmentFiles { get; set; }

        // 右键菜单标题
        public override string ContextMenuTitle
        {
            get
            {
                // Without a model the title is only the prefix, so the menu can be built before
                // FillWithModel is called.
                if (Model != null)
                {
                    return "作业：" + Model.Title;
                }
                return "作业：";
            }
        }
        
        #endregion


        #region Constructor

        public AssignmentViewModel(ICourseCenterBusinessService courseCenterBusinessService, ICourseAssignmentBusinessService courseAssignmentBusinessService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _courseAssignmentBusinessService = courseAssignmentBusinessService;
            AttachmentFiles = new ObservableCollection<AssignmentAttachmentFileViewModel>();
        }

        public void FillWithModel(AssignmentModel assignment)
        {
            // Only Model is replaced. AttachmentFiles and DetailModel are left as they were.
            Model = assignment;
        }

        #endregion

    }
}
