/*
 * Drives a two-level courseware panel: picking a learning unit loads its courseware folders, and
 * picking a courseware loads its activity folders. The business service raises events, and the
 * handlers here start UpdateCoursewares or UpdateActivityList. Each of those awaits the service,
 * builds folder view models from the ServiceLocator, fills the bound collections, reports the new
 * structure back through InvokeCoursewareStructUpdated and switches IsCoursewareListMode. IsBusy
 * is shared by both loads, so only one runs at a time. CoursewareRoot and CurrentCourseware are
 * set by the loads and then used by the commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModel.Folder;
using Client.Infrastructure.ViewModelInterface;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using Model;
using Model.WebApi;
using System.Collections.ObjectModel;
using PublishLogger;

namespace Client.CourseTabs.Learning.Panel
{
    public class CoursewarePanelViewModel : NotificationObject, ITabItemViewModel, IBusy
    {
        private readonly ILearningPanelBusinessService _learningPanelBusinessService;
        private readonly IEventAggregator _eventAggregator;
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        #region 屬性與Private欄位
        /// <summary>
        /// Backing flag for the guard that both loaders check first and reset in their finally
        /// blocks.
        /// </summary>
        private bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            private set
            {
                _isBusy = value;
                this.RaisePropertyChanged(() => IsBusy);
            }
        }

        /// <summary>
        /// True shows the courseware list and false shows the activity list. FillCoursewares and
        /// Back set it to true, and a completed activity load sets it to false.
        /// </summary>
        private bool _isCoursewareListMode;
        public bool IsCoursewareListMode
        {
            get { return _isCoursewareListMode; }
            set
            {
                _isCoursewareListMode = value;
                RaisePropertyChanged(() => IsCoursewareListMode);
            }
        }

        public ObservableCollection<CoursewareFolderViewModel> CoursewareList { get; set; }
        public ObservableCollection<ActivityFolderViewModel> ActivityList { get; set; }
        /// <summary>
        /// Null until FillCoursewares first runs. OnNewCourseware and UpdateUi read it.
        /// </summary>
        public CoursewareFolderViewModel CoursewareRoot { get; private set; }
        /// <summary>
        /// Set only after an activity load has filled ActivityList, so it always names the
        /// courseware whose activities are shown.
        /// </summary>
        public CoursewareFolderViewModel CurrentCourseware { get; set; }

        #endregion

        #region Public API
        /// <summary>
        /// Read through from the course center service on every get, so CourseEntered only has to
        /// raise the change notification.
        /// </summary>
        public CourseViewModel CurrentCourse
        {
            get { return _courseCenterBusinessService.CurrentCourse; }
        }

        public DelegateCommand NewCoursewareCommand { get; set; }

        public DelegateCommand NewActivityCommand { get; set; }

        public DelegateCommand PreviewCommand { get; set; }

        public DelegateCommand BackCommand { get; set; }

        public CoursewarePanelViewModel(ILearningPanelBusinessService learningPanelBusinessService,
            IEventAggregator eventAggregator, ICourseCenterBusinessService courseCenterBusinessService)
        {
            CoursewareList = new ObservableCollection<CoursewareFolderViewModel>();
            ActivityList = new ObservableCollection<ActivityFolderViewModel>();

            this._learningPanelBusinessService = learningPanelBusinessService;
            this._eventAggregator = eventAggregator;
            this._courseCenterBusinessService = courseCenterBusinessService;
            NewCoursewareCommand = new DelegateCommand(OnNewCourseware);
            NewActivityCommand = new DelegateCommand(OnNewActivity);
            PreviewCommand = new DelegateCommand(OnPreview);
            BackCommand = new DelegateCommand(OnBack);
            _learningPanelBusinessService.UserTrySetCurrentCoursewareFolderEvent
                += LearningPanelBusinessServiceOnUserTrySetCurrentCoursewareFolderEvent;
            _learningPanelBusinessService.ShouldUpdateCoursewaresEvent
                += LearningPanelBusinessServiceOnShouldUpdateCoursewaresEvent;
            _learningPanelBusinessService.ShouldUpdateActivityListEvent +=
                _learningPanelBusinessService_ShouldUpdateActivityListEvent;

            _eventAggregator.GetEvent<CourseEnteredEvent>().Subscribe(CourseEntered);
        }

        /// <summary>
        /// The sender must be the courseware folder itself. The throw happens before
        /// UpdateActivityList's try block, so it reaches whatever code raised the event instead of
        /// WhenFailed.
        /// </summary>
        void _learningPanelBusinessService_ShouldUpdateActivityListEvent(object sender, EventArgs e)
        {
            var clickedCourseware = sender as CoursewareFolderViewModel;
            if (clickedCourseware == null)
                throw new ArgumentNullException("sender");
            this.UpdateActivityList(clickedCourseware);
        }

        private void OnBack()
        {
            IsCoursewareListMode = true;
        }

        private void LearningPanelBusinessServiceOnShouldUpdateCoursewaresEvent(object sender,
            EventArgs eventArgs)
        {
            // A sender of another type becomes null here. That null is rejected inside
            // UpdateCoursewares' try, so it is reported through WhenFailed and logged rather than
            // thrown back to the event raiser.
            var clickedLearningUnit = sender as LearningUnitViewModel;
            this.UpdateCoursewares(clickedLearningUnit);
        }

        private void LearningPanelBusinessServiceOnUserTrySetCurrentCoursewareFolderEvent(object sender,
            EventArgs eventArgs)
        {
            var clickedCourseware = sender as CoursewareFolderViewModel;
            if (clickedCourseware == null)
                throw new ArgumentNullException("sender");
            this.UpdateActivityList(clickedCourseware);
        }

        private void CourseEntered(CourseViewModel course)
        {
            RaisePropertyChanged(() => CurrentCourse);
        }



        /// <summary>
        /// The method is async void, so callers cannot await it. While any load is running, a new
        /// request is dropped: clicking a unit while activities are still loading does nothing. The
        /// finally block clears IsBusy even after a failure.
        /// </summary>
        private async void UpdateCoursewares(LearningUnitViewModel learningUnit)
        {
            if (this.IsBusy) return;
            this.IsBusy = true;
            try
            {
                if (learningUnit == null)
                    throw new ArgumentNullException("sender");
                
                var coursewareFolders = await _learningPanelBusinessService.GetLearningUnitStruct(learningUnit.Model.Id);
                FillCoursewares(learningUnit, coursewareFolders);
            }
            catch (Exception ex)
            {
                _learningPanelBusinessService.WhenFailed(ex);
                LogCls.WriteLog(LogCls.LogPath, "<CoursewarePanelViewModel.UpdateCoursewares>__________" + ex.Message.ToString());
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// ActivityList is cleared before the await, so stale activities disappear while loading.
        /// </summary>
        private async void UpdateActivityList(CoursewareFolderViewModel coursewareFolder)
        {
            if (this.IsBusy) return;
            this.IsBusy = true;
            try
            {
                ActivityList.Clear();
                var coursewareFolders = await _learningPanelBusinessService.GetActivityList(coursewareFolder);
                // The list is cleared again after the await so that it holds only the fetched
                // folders, whatever was added to it meanwhile.
                ActivityList.Clear();
                foreach (var fd in coursewareFolders)
                {
                    // Each item comes from the container, and ParentCoursewareFolder links it back
                    // to its courseware for later service calls.
                    var activityFolder = ServiceLocator.Current.GetInstance<ActivityFolderViewModel>();
                    activityFolder.FillWithModel(fd);
                    activityFolder.ParentCoursewareFolder = coursewareFolder;
                    ActivityList.Add(activityFolder);
                }
                // These steps run only after every item was added. If the fetch or loop fails,
                // CurrentCourseware and the mode keep their earlier values while the list may be
                // empty or partial.
                CurrentCourseware = coursewareFolder;
                _learningPanelBusinessService.InvokeCoursewareStructUpdated(CurrentCourseware);
                IsCoursewareListMode = false;
            }
            catch (Exception ex)
            {
                _learningPanelBusinessService.WhenFailed(ex);
                LogCls.WriteLog(LogCls.LogPath, "<CoursewarePanelViewModel.UpdateActivityList>__________" + ex.Message.ToString());
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        private void UpdateUi()
        {
            // The header counts the root folder's ItemsCount. It needs CoursewareRoot to be set,
            // which FillCoursewares does before calling this.
            Header = string.Format("课件[{0}]", CoursewareRoot.Model.ItemsCount);
            RaisePropertyChanged(() => Header);
        }

        private void OnPreview()
        {
            // This needs a courseware that has loaded activities at least once. Until then
            // CurrentCourseware is null and there is nothing to preview.
            if (CurrentCourseware != null)
                CurrentCourseware.OnView();
        }

        private void OnNewActivity()
        {
            // Before any activity load, CurrentCourseware is null here. The service receives the
            // live collection, so it can add to what the view shows.
            this._learningPanelBusinessService.NewActivity(CurrentCourseware, ActivityList);
        }

        private void OnNewCourseware()
        {
            // The root is null until a learning unit has been loaded.
            this._learningPanelBusinessService.NewCourseware(CoursewareRoot, CoursewareList);
        }

        public string Header { get; private set; }

        /// <summary>
        /// Also called from UpdateCoursewares after the fetch. Single throws if the folders hold no
        /// CoursewareFolder or more than one; on that path the exception goes to WhenFailed, with
        /// both lists already cleared. Example: one CoursewareFolder with 3 subfolders gives 3
        /// entries in CoursewareList, and CoursewareRoot wraps the parent folder itself.
        /// </summary>
        public void FillCoursewares(LearningUnitViewModel learningUnit, IEnumerable<FolderModel> folders)
        {
            CoursewareList.Clear();
            ActivityList.Clear();
            var coursewareFolder = folders.Single(fd => fd.FolderType == FolderTypeEnum.CoursewareFolder);
            CoursewareList.Clear();
            foreach (var f in coursewareFolder.SubItem.SubFolders)
            {
                var cwVm = ServiceLocator.Current.GetInstance<CoursewareFolderViewModel>();
                cwVm.FillWithModel(f);
                cwVm.ParentLearningUnit = learningUnit;
                CoursewareList.Add(cwVm);
            }
            // The root is replaced only after all child items are built, so a failure in the loop
            // keeps the previous root.
            CoursewareRoot = ServiceLocator.Current.GetInstance<CoursewareFolderViewModel>();
            CoursewareRoot.FillWithModel(coursewareFolder);
            CoursewareRoot.ParentLearningUnit = learningUnit;
            // The service is told about the new root first, then the header is refreshed from it,
            // and only then does the view switch to list mode.
            _learningPanelBusinessService.InvokeCoursewareStructUpdated(CoursewareRoot);
            UpdateUi();
            IsCoursewareListMode = true;
        }
        #endregion
    }
}
