/*
 * Wraps a learning-unit model for the study panel's tree and context menu, and shows its
 * courseware study time and planned learning time in display units. SelectLearningUnitCommand and
 * the delete, rename, move-up and move-down menu actions all pass this unit to the learning panel
 * service. Each menu action is enabled only when the current course reports a role above
 * assistant. FillWithModel only stores the model, so ParentTopic and GuidanceAttachment are set by
 * whoever builds the unit.
 */
using System;
using Client.Infrastructure.Extensions;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel.File;
using Microsoft.Practices.Prism.Commands;
using Model.WebApi;

namespace Client.Infrastructure.ViewModel.Folder
{
    /// <summary>
    /// 学习单元
    /// 文件夹的一种
    /// 内容不仅仅在folder中
    /// </summary>
    public class LearningUnitViewModel : ContextMenuOperationBase.ContextMenuItem
    {
        /// <summary>
        /// 学习面板业务
        /// </summary>
        private readonly ILearningPanelBusinessService _learningPanelBusinessService;

        /// <summary>
        /// 当前课程业务管理
        /// </summary>
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        /// <summary>
        /// 学习单元
        /// </summary>
        public LearningUnitModel Model { get; set; }

        /// <summary>
        /// 父主题
        /// </summary>
        public TopicViewModel ParentTopic { get; set; }

        /// <summary>
        /// 选择事件
        /// </summary>
        public DelegateCommand SelectLearningUnitCommand { get; set; }

        /// <summary>
        /// 单元中课件学习时间 总数/秒
        /// </summary>
        private long _coursewareProgress;

        public long CoursewareProgress
        {
            get
            {
                return _coursewareProgress;
            }
            set
            {
                _coursewareProgress = value;
                RaisePropertyChanged(() => CoursewareProgress);
                // ProgressMessage is built from this value, so it is raised as well; for example
                // 3725 seconds becomes a TimeSpan of 1 hour 2 minutes 5 seconds before formatting.
                RaisePropertyChanged(() => ProgressMessage);
            }
        }

        /// <summary>
        /// 用来在界面上显示的文本
        /// </summary>
        public string ProgressMessage { get { return "在单元中的课件学习时长：" + TimeSpan.FromSeconds(CoursewareProgress).ToStandardTimeSpan(); } }

        /// <summary>
        /// 初始化分配
        /// </summary>
        public LearningUnitViewModel(ILearningPanelBusinessService learningPanelBusinessService, ICourseCenterBusinessService courseCenterBusinessService)
        {
            _learningPanelBusinessService = learningPanelBusinessService;
            _courseCenterBusinessService = courseCenterBusinessService;
            SelectLearningUnitCommand = new DelegateCommand(SelectLearningUnit);
        }

        /// <summary>
        /// 用户试图将学习单元设置为当前学习单元
        /// </summary>
        private void SelectLearningUnit()
        {
            _learningPanelBusinessService.UserTrySetCurrentLearningUnit(this);
        }

        public override string ContextMenuTitle
        {
            get
            {
                return Model != null ? "学习单元：" + Model.Title : "学习单元：";
            }
        }

        /// <summary>
        /// 指导书
        /// </summary>
        public AttachmentFileViewModel GuidanceAttachment { get; set; }

        /// <summary>
        /// 显示学习时间 分钟
        /// </summary>
        public long ShowingLearningTime
        {
            // Model.LearningTime is kept in seconds and shown in whole minutes. Integer division
            // drops the rest, so 150 seconds shows as 2, and writing 2 back stores 120. Model must
            // be set before this is read or written.
            get { return Model.LearningTime/60; }
            set
            {
                Model.LearningTime = 60*value;
                RaisePropertyChanged(() => ShowingLearningTime);
            }
        }

        public override bool CanDelete()
        {
            // Like every Can method here, this reads CurrentCourse without a null check, so a
            // current course must be set.
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override void OnDelete()
        {
            // The base handling runs first, then the service removes the unit.
            base.OnDelete();
            this._learningPanelBusinessService.DeleteLearningUnit(this);
        }

        public override bool CanEdit()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override void OnEdit()
        {
            base.OnEdit();
            this._learningPanelBusinessService.RenameLearningUnit(this);
        }

        public override bool CanMoveUp()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override void OnMoveUp()
        {
            base.OnMoveUp();
            // Only the unit is passed on; the service does the reordering.
            this._learningPanelBusinessService.MoveUpLearningUnit(this);
        }

        public override bool CanMoveDown()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override void OnMoveDown()
        {
            base.OnMoveDown();
            this._learningPanelBusinessService.MoveDownLearningUnit(this);
        }

        /// <summary>
        /// 使用业务模型初始化
        /// </summary>
        /// <param name="learningUnit"></param>
        public void FillWithModel(LearningUnitModel learningUnit)
        {
            Model = learningUnit;
        }
    }
}
