using System.Collections.ObjectModel;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel.File;
using Client.Infrastructure.ViewModel.Folder;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using Model.WebApi;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace Client.Infrastructure.ViewModel
{
    /// <summary>
    /// 课程主题（目录）
    /// </summary>
    public class TopicViewModel : ContextMenuOperationBase.ContextMenuItem
    {
        /// <summary>
        /// 当前课程业务
        /// </summary>
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        /// <summary>
        /// 学习面板业务
        /// </summary>
        private readonly ILearningPanelBusinessService _learningPanelBusinessService;

        public override string ContextMenuTitle
        {
            get
            {
                // Without a model, only the label prefix is shown.
                return Model != null ? "主题：" + Model.Title : "主题：";
            }
        }

        /// <summary>
        /// 对应的业务模型
        /// </summary>
        public TopicModel Model { get; set; }

        /// <summary>
        /// 学习单元集合
        /// </summary>
        public ObservableCollection<LearningUnitViewModel> LearningUnitList { get; set; }
        
        /// <summary>
        /// 课程主题的扩展文件夹
        /// </summary>
        public ObservableCollection<ExtraFolderViewModel> ExtraFolderList { get; set; }

        /// <summary>
        /// 初始化分配
        /// </summary>
        public TopicViewModel(ICourseCenterBusinessService courseCenterBusinessService, ILearningPanelBusinessService learningPanelBusinessService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _learningPanelBusinessService = learningPanelBusinessService;
            LearningUnitList = new ObservableCollection<LearningUnitViewModel>();
            ExtraFolderList = new ObservableCollection<ExtraFolderViewModel>();
        }

        /// <summary>
        /// 使用业务模型初始化
        /// </summary>
        public void FillWithModel(TopicModel model)
        {
            // Both lists are emptied before refilling, so a second fill does not duplicate units.
            LearningUnitList.Clear();
            // ExtraFolderList is only emptied here; this method does not fill it.
            ExtraFolderList.Clear();

            // Model is set after clearing. A null model throws when Units is read.
            Model = model;

            // 课程主题展示的学习单元
            // 扩展文件夹必然归类于课程主题下
            if (Model.Units != null)
            {
                // 学习单元
                foreach (var learningUnit in Model.Units)
                {
                    // Each unit gets this topic as ParentTopic after its model is set. Units keep
                    // the order of Model.Units, and null Units leaves the list empty.
                    var lu = ServiceLocator.Current.GetInstance<LearningUnitViewModel>();
                    lu.FillWithModel(learningUnit);
                    lu.ParentTopic = this;
                    LearningUnitList.Add(lu);
                }
            }
        }

        public override bool CanView()
        {
            // Topics can always be opened, whatever the role.
            return true;
        }

        public override void OnView()
        {
            // Opening a topic hands it to the service to load its learning units.
            _learningPanelBusinessService.UserTryLoadLearningUnit(this);
        }

        public override bool CanDelete()
        {
            // Delete and rename need a role above assistant. CurrentCourse must be set.
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override bool CanEdit()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override void OnDelete()
        {
            // Base handling runs first, then the service removes the topic.
            base.OnDelete();
            this._learningPanelBusinessService.DeleteTopic(this);
        }

        public override void OnEdit()
        {
            base.OnEdit();
            this._learningPanelBusinessService.RenameTopic(this);
        }
    }
}
