/*
 * Loads a courseware's activity structure from the web API, downloads local preview copies of the
 * files that need one, and shows the activities in a left and a right presenter unit.
 * ShowCourseware builds the activity list and then selects the first activity. The CurrentAtivity
 * setter sends an activity's one or two files to the presenters and switches the view between
 * single and dual layout. Courseware and activity enter and leave events go through the shared
 * event aggregator, so other components can track what is open. View must be set before an
 * activity with one or two files is selected, because the setter calls it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;
using Client.Infrastructure.ContextMenuOperationBase;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel.Folder;
using Client.Infrastructure.ViewModel.File;
using Client.Infrastructure.ViewModelInterface;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows.Markup;
using Client.Infrastructure.Configurations;
using System.Windows.Threading;
using Client.Infrastructure;
using Microsoft.Win32;
using Model.WebApi;
using Model;


namespace Client.Presenter
{
    public class CoursewarePresenterViewModel : NotificationObject, ICoursewarePresenterViewModel
    {
        private readonly ICourseCatalogWebApiService _courseCatalogWebApiService;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Backing field that CloseCoursewarePresenter writes directly, skipping the setter, so
        /// closing neither publishes ActivityEnterEvent nor reloads the presenters.
        /// </summary>
        private ActivityFolderViewModel _currentAtivity;
        private PresenterUnitsControl _presenterLeft;
        private PresenterUnitsControl _presenterRight;
        private ObservableCollection<ActivityFolderViewModel> _activities;
        private CoursewareFolderViewModel _currentCourseware;
        public event EventHandler PreCurrentAtivityChanged;
        public event EventHandler CurrentAtivityChanged;

        public ObservableCollection<ActivityFolderViewModel> Activities
        {
            get
            {
                return _activities;
            }
            set
            {
                // Assigning the same collection again raises no change notification.
                if (object.Equals(value, _activities))
                {
                    return;
                }
                _activities = value;
                RaisePropertyChanged(() => Activities);
            }
        }

        public PresenterUnitsControl PresenterLeft
        {
            get
            {
                return _presenterLeft;
            }
            set
            {
                // The outgoing presenter is released before it is replaced. In the constructor the
                // field is still null, so nothing is released there.
                if (_presenterLeft != null)
                {
                    _presenterLeft.Release();
                }
                _presenterLeft = value;
                RaisePropertyChanged(() => PresenterLeft);
            }
        }

        public PresenterUnitsControl PresenterRight
        {
            get
            {
                return _presenterRight;
            }
            set
            {
                if (_presenterRight != null)
                {
                    _presenterRight.Release();
                }
                _presenterRight = value;
                RaisePropertyChanged(() => PresenterRight);
            }
        }

        public CoursewareFolderViewModel CurrentCourseware
        {
            get
            {
                return _currentCourseware;
            }
            set
            {
                // There is no equality check here, so every assignment raises the notification,
                // including the null assigned on close.
                _currentCourseware = value;
                RaisePropertyChanged(() => CurrentCourseware);
            }
        }

        /// <summary>
        /// Selecting an activity fires PreCurrentAtivityChanged and ActivityLeftEvent with the
        /// outgoing activity, then CurrentAtivityChanged and ActivityEnterEvent with the new one. A null value
        /// still fires both events and the publish, but leaves the presenters untouched.
        /// </summary>
        public ActivityFolderViewModel CurrentAtivity
        {
            get
            {
                return _currentAtivity;
            }
            set
            {
                //当前活动改变之前
                if (PreCurrentAtivityChanged != null)
                {
                    // The sender is the outgoing activity, which is null on the first selection
                    // and after a close.
                    PreCurrentAtivityChanged.Invoke(_currentAtivity, new System.EventArgs());
                }
                if (_currentAtivity != null)
                {
                    _eventAggregator.GetEvent<ActivityLeftEvent>().Publish(_currentAtivity);
                }
                _currentAtivity = value;
                //当前活动改变后
                if (CurrentAtivityChanged != null)
                {
                    CurrentAtivityChanged.Invoke(_currentAtivity, new System.EventArgs());
                }

                // This is published even when the new activity is null, before the early return
                // below.
                _eventAggregator.GetEvent<ActivityEnterEvent>().Publish(_currentAtivity);
                if (_currentAtivity == null)
                {
                    return;
                }
                // Only a count of exactly one or two files changes the presenters. For zero or
                // three or more files, both presenters keep their previous content, and the
                // notifications at the end still fire.
                if (_currentAtivity.ActivityFiles.Count == 1)
                {
                    PresenterLeft.OpenFile(_currentAtivity.ActivityFiles[0], _currentAtivity.ActivityFiles[0].PreviewPath);
                    // The right presenter is released and collapsed so it stops showing the second
                    // file of the previous activity.
                    PresenterRight.Release();
                    PresenterRight.Visibility = Visibility.Collapsed;
                    View.SetSingle();
                }
                if (_currentAtivity.ActivityFiles.Count == 2)
                {
                    PresenterLeft.OpenFile(_currentAtivity.ActivityFiles[0], _currentAtivity.ActivityFiles[0].PreviewPath);
                    PresenterRight.OpenFile(_currentAtivity.ActivityFiles[1], _currentAtivity.ActivityFiles[1].PreviewPath);
                    PresenterRight.Visibility = Visibility.Visible;
                    View.SetDual();
                }
                // These are raised after the files are loaded, so bindings re-read the presenters
                // with their new content.
                RaisePropertyChanged(() => PresenterRight);
                RaisePropertyChanged(() => PresenterLeft);
                RaisePropertyChanged(() => CurrentAtivity);
            }
        }

        public DelegateCommand ClosePresenterCommand { get; set; }
        public DelegateCommand PreviewMouseMoveCommand { get; set; }

        public async void ShowCourseware(CoursewareFolderViewModel courseware)
        {
            CurrentCourseware = courseware;
            // Each folder model returned becomes one activity view model, which is resolved from
            // the service locator and then filled from that model.
            var res = await _courseCatalogWebApiService.GetCoursewareStruct(courseware.Model.Id);

            var activities = new List<ActivityFolderViewModel>();
            foreach (var folderModel in res)
            {
                var model = ServiceLocator.Current.GetInstance<ActivityFolderViewModel>();
                model.FillWithModel(folderModel);
                activities.Add(model);
            }
            // If no file in any activity can be viewed, the user sees an error and nothing is
            // shown. CurrentCourseware stays as assigned above.
            if (!activities.Any(al => al.ActivityFiles.Any(af => af.CanView())))
            {
                await DialogManager.ShowMessageAsync((MetroWindow)Application.Current.MainWindow, "错误", "这个课件中尚无有效的活动,无法学习");
                return;
            }

            var filesForDownloading = new List<FileViewModel>();
            foreach (var activity in activities)
            {
                foreach (var activityFile in activity.ActivityFiles)
                {
                    // A file is downloaded only when it is marked DownloadToView and its preview
                    // MIME type matches the MIME type of some extension in DownloadForPreviewList.
                    if((activityFile.DownloadToView) && (FileTypeDict.DownloadForPreviewList.Exists(ext =>FileTypeDict.ExtMimeDict[ext] == activityFile.Model.TypePreview)))
                        filesForDownloading.Add(activityFile);
                }
            }

            // The progress dialog and the downloads are skipped entirely when no file needs a
            // local copy.
            if (filesForDownloading.Count != 0)
            {
                ProgressDialogController progressIndicator =
                    await DialogManager.ShowProgressAsync((MetroWindow)Application.Current.MainWindow,
                                                          "加载课件",
                                                          "课件正在加载，请稍候……");

                // The dialog shows no percentage, and the loop below never updates it.
                progressIndicator.SetIndeterminate();

                var fileDownloadService = ServiceLocator.Current.GetInstance<IFileDownloadService>();
                try
                {
                    // Downloads run one at a time. An exception stops the loop, and files after
                    // the failing one keep their previous PreviewPath. The error is reported and
                    // logged, and the courseware is still shown.
                    foreach (var activityFile in filesForDownloading)
                    {
                        var downloadModel = DownloaderBuilder.DefaultDownloader().BuildForPreviewing(activityFile);
                        var file = await fileDownloadService.DownloadResource(downloadModel);
                        activityFile.PreviewPath = file.FullName;
                    }
                }
                catch (Exception ex)
                {
                    ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("加载课件失败");
                    PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<CoursewarePresenterViewModel.ShowCourseware>" + "__________" + ex.Message.ToString());
                }
                finally
                {
                    // The dialog is closed whether the downloads succeeded or failed.
                    progressIndicator.CloseAsync();
                }
            }

            // Activities without files are dropped here. The viewability check above guarantees at
            // least one activity has a file, so Activities[0] below always exists.
            Activities =
                new ObservableCollection<ActivityFolderViewModel>(activities.Where(at => at.ActivityFiles.Any()));

            // This is published before the first activity is selected, so listeners receive
            // CoursewareEnterEvent before the first ActivityEnterEvent.
            _eventAggregator.GetEvent<CoursewareEnterEvent>().Publish(CurrentCourseware);
            CurrentAtivity = Activities[0];

            ServiceLocator.Current.GetInstance<ShellViewModel>().ShowLearningRegion();
        }
        public CoursewarePresenterViewModel(ICourseCatalogWebApiService courseCatalogWebApiService, IEventAggregator eventAggregator)
        {
            _courseCatalogWebApiService = courseCatalogWebApiService;
            _eventAggregator = eventAggregator;
            // Both fields are still null, so these setter calls release nothing.
            PresenterRight = new PresenterUnitsControl();
            PresenterLeft = new PresenterUnitsControl();
            ClosePresenterCommand = new DelegateCommand(CloseCoursewarePresenter);
        }

        private void OnTimeOut(int minutes)
        {
            CloseCoursewarePresenter();
        }
        public CoursewarePresenter View { get; set; }
        /// <summary>
        /// Both presenters are released before the region is hidden. ActivityLeftEvent carries
        /// the open activity and CoursewareLeftEvent the courseware, each before it is cleared.
        /// </summary>
        private void CloseCoursewarePresenter()
        {
            PresenterRight.Release();
            PresenterLeft.Release();
            ServiceLocator.Current.GetInstance<ShellViewModel>().HideLearningRegion();
            // The field is cleared directly so that closing does not publish an ActivityEnterEvent
            // with null.
            if (_currentAtivity != null)
            {
                _eventAggregator.GetEvent<ActivityLeftEvent>().Publish(_currentAtivity);
                _currentAtivity = null;
            }
            _eventAggregator.GetEvent<CoursewareLeftEvent>().Publish(CurrentCourseware);
            CurrentCourseware = null;
        }
    }
}
