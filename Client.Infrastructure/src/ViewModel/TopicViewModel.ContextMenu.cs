/*
 * Gives a course topic its learning units and its context-menu behaviour. FillWithModel creates
 * one LearningUnitViewModel per unit through the service locator, links it back via ParentTopic
 * and appends it to LearningUnitList. Every Can* check requires the current course to report
 * IsAboveAssistant, and lock and unlock also depend on the model's Hidden flag. Each On* handler
 * runs its base handler, then calls ILearningPanelBusinessService. Exceptions from those calls are
 * handed to the exception-collecting service and written to the log rather than propagated.
 */
using System;
using Model.WebApi;
using Client.Infrastructure.ViewModel.Folder;
using System.Collections.ObjectModel;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ContextMenuOperationBase;
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;
using PublishLogger;

namespace Client.Infrastructure.ViewModel
{
    public partial class TopicViewModel : ContextMenuItem
    {
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly IExceptionCollectingService _exceptionCollectingService;
        private readonly ILearningPanelBusinessService _learningPanelBusinessService;
        
        /// <summary>
        /// Users whose current course reports IsAboveAssistant see every topic; everyone else sees
        /// a topic only while Hidden is false.
        /// </summary>
        public bool IsStudentVisible
        {
            get
            {
                return this._courseCenterBusinessService.CurrentCourse.IsAboveAssistant ||
                    (!this.Model.Hidden);
            }
        }

        public TopicModel Model { get; set; }

        public DelegateCommand SelectTopicCommand { get; set; }

        /// <summary>
        /// Units are appended to the existing LearningUnitList, which is not cleared here. Each
        /// unit gets this topic as ParentTopic.
        /// </summary>
        public void FillWithModel(TopicModel model)
        {
            this.Model = model;
            foreach (var item in model.LearningUnits)
            {
                LearningUnitViewModel lvm = ServiceLocator.Current.GetInstance<LearningUnitViewModel>();
                lvm.FillWithModel(item);
                lvm.ParentTopic = this;
                LearningUnitList.Add(lvm);
            }
        }

        public ObservableCollection<LearningUnitViewModel> LearningUnitList { get; set; }

        public DelegateCommand SetHiddenOrSetPublicCommand { get; set; }

        public TopicViewModel(
            ICourseCenterBusinessService courseCenterBusinessService,
            IExceptionCollectingService exceptionCollectingService,
            ILearningPanelBusinessService learningPanelBusinessService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _exceptionCollectingService = exceptionCollectingService;
            _learningPanelBusinessService = learningPanelBusinessService;
            // The list is created here so that FillWithModel has a collection to append to.
            this.LearningUnitList = new ObservableCollection<LearningUnitViewModel>();
        }

        #region ContextMenu

        /// <summary>
        /// Delete, edit, move, new-unit, lock and unlock all require IsAboveAssistant on the
        /// course, which is read from the service at the time of each check.
        /// </summary>
        public override bool CanDelete()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        /// <summary>
        /// The base handler runs before the service call. A failure inside the service is collected
        /// and logged, so the menu action never throws.
        /// </summary>
        public override void OnDelete()
        {
            base.OnDelete();
            try
            {
                _learningPanelBusinessService.DeleteTopic(this);
            }
            catch (Exception ex)
            {
                _exceptionCollectingService.Collect(ex);
                LogCls.WriteLog(LogCls.LogPath, "Client.Infrastructure.ViewModel.TopicViewModel.OnDownload__________" + ex.Message.ToString());
            }
        }

        public override bool CanEdit()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override void OnEdit()
        {
            base.OnEdit();
            try
            {
                _learningPanelBusinessService.RenameTopic(this);
            }
            catch (Exception ex)
            {
                _exceptionCollectingService.Collect(ex);
                LogCls.WriteLog(LogCls.LogPath, "Client.Infrastructure.ViewModel.TopicViewModel.OnEdit__________" + ex.Message.ToString());
            }
        }

        public override bool CanMoveUp()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override void OnMoveUp()
        {
            base.OnMoveUp();
            try
            {
                _learningPanelBusinessService.MoveTopicUp(this);
            }
            catch (Exception ex)
            {
                _exceptionCollectingService.Collect(ex);
                LogCls.WriteLog(LogCls.LogPath, "Client.Infrastructure.ViewModel.TopicViewModel.OnMoveUp__________" + ex.Message.ToString());
            }
        }

        public override bool CanMoveDown()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override void OnMoveDown()
        {
            base.OnMoveDown();
            try
            {
                _learningPanelBusinessService.MoveTopicDown(this);
            }
            catch (Exception ex)
            {
                _exceptionCollectingService.Collect(ex);
                LogCls.WriteLog(LogCls.LogPath, "Client.Infrastructure.ViewModel.TopicViewModel.OnMoveDown__________" + ex.Message.ToString());
            }
        }

        public override bool CanNewItem()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        /// <summary>
        /// The base handler runs first; the service call then happens through the helper below,
        /// under the same catch-collect-log pattern.
        /// </summary>
        public override void OnNewItem()
        {
            base.OnNewItem();
            this.OnNewItemAsync();
        }

        /// <summary>
        /// Calls NewLearingUnit directly, with no awaiting, and collects and logs any exception.
        /// </summary>
        void OnNewItemAsync()
        {
            try
            {
                _learningPanelBusinessService.NewLearingUnit(this);
            }
            catch (Exception ex)
            {
                _exceptionCollectingService.Collect(ex);
                LogCls.WriteLog(LogCls.LogPath, "Client.Infrastructure.ViewModel.TopicViewModel.OnNewItemAsync__________" + ex.Message.ToString());
            }
        }

        public override String ContextMenuTitle
        {
            get
            {
                if (this.Model != null)
                {
                    return "主题/专题：" + this.Model.Title;
                }
                return "主题/专题：";
            }
        }

        public override String NewItemTitle
        {
            get
            {
                return "新建单元";
            }
        }

        /// <summary>
        /// Lock is offered only while the topic is Unlocked and unlock only while it is Locked, so
        /// for a given topic at most one of the two is available.
        /// </summary>
        public override bool CanLockItem()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant && this.Unlocked;
        }

        public override bool CanUnlockItem()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant && this.Locked;
        }

        /// <summary>
        /// Locking passes false as the public flag to SetTopic.
        /// </summary>
        public override void OnLockItem()
        {
            base.OnLockItem();
            this.SetTopic(false);
        }

        public override void OnUnlockItem()
        {
            base.OnUnlockItem();
            this.SetTopic(true);
        }

        /// <summary>
        /// ispublic is forwarded unchanged to the service: false from OnLockItem, true from
        /// OnUnlockItem.
        /// </summary>
        void SetTopic(Boolean ispublic)
        {
            try
            {
                _learningPanelBusinessService.SetTopic(this, ispublic);
            }
            catch (Exception ex)
            {
                _exceptionCollectingService.Collect(ex);
                LogCls.WriteLog(LogCls.LogPath, "Client.Infrastructure.ViewModel.TopicViewModel.SetTopic__________" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Locked mirrors Model.Hidden and Unlocked is its negation, so both need Model to be set.
        /// </summary>
        public Boolean Locked
        {
            get
            {
                return this.Model.Hidden;
            }
        }

        public Boolean Unlocked
        {
            get
            {
                return !this.Model.Hidden;
            }
        }

        /// <summary>
        /// Reads the service's current course on every access, so bindings see whichever course the
        /// service holds at that moment.
        /// </summary>
        public CourseViewModel CurrentCourse
        {
            get
            {
                return _courseCenterBusinessService.CurrentCourse;
            }
        }

        #endregion
    }
}
