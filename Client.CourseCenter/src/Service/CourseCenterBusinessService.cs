/*
 * Holds course-center state for the session: the term list and current term, the course being
 * entered and the course whose details are shown. Entering a course shows a progress dialog and
 * runs the ICourseEnterInitializer. On success it navigates to the course main page and publishes
 * CourseEnteredEvent; on failure it shows a hint. Showing a course fetches its detail and opens a
 * dialog, guarded against overlapping calls. Leaving publishes CourseLeftEvent and then clears the
 * current course.
 */
using System;
using System.Linq;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.CourseCenter.Interface;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Events;
using Client.Infrastructure.GlobalEvent;
using Microsoft.Practices.Prism.ViewModel;
using Client.Infrastructure;
using System.Threading.Tasks;
using Client.Infrastructure.Utilities;
using Model.WebApi;
using System.Windows;
using Client.CourseCenter.Panel;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.Controls;
using CommonServiceLocator;
using Client.Infrastructure.Extensions;
using PublishLogger;

namespace Client.CourseCenter.Service
{
    public class CourseCenterBusinessService : NotificationObject, ICourseCenterBusinessService
    {
        private readonly ICourseCenterWebApiService _courseCenterWebApiService;
        private readonly INavigationService _navigationService;
        private readonly ITermService _termService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IMetroMessageBoxService _metroMessageBoxService;
        /// <summary>
        /// Keeps SetShowingCourse from opening a second detail dialog while one is still being
        /// prepared.
        /// </summary>
        private bool _locked;

        public event EventHandler CurrentTermChanged;

        public CourseViewModel ShowingCourse { get; private set; }
        public CourseViewModel CurrentCourse { get; private set; }
        public TermViewModel CurrentTerm { get; private set; }

        public ObservableCollection<TermViewModel> Terms { get; set; }

        public CourseCenterBusinessService(ICourseCenterWebApiService courseCenterWebApiService, INavigationService navigationService, ITermService termService, IEventAggregator eventAggregator,
            IMetroMessageBoxService metroMessageBoxService)
        {
            _courseCenterWebApiService = courseCenterWebApiService;
            _navigationService = navigationService;
            _termService = termService;
            _eventAggregator = eventAggregator;
            _metroMessageBoxService = metroMessageBoxService;
            Terms = new ObservableCollection<TermViewModel>(_termService.GetTerms());
            // Single throws if no term, or more than one, matches CurrentTermId, so construction
            // fails instead of leaving CurrentTerm unset.
            CurrentTerm = Terms.Single(tm => tm.TermId == _termService.CurrentTermId);
        }

        public void SetCurrentTerm(TermViewModel term)
        {
            CurrentTerm = term;
            // The event fires even when the same term is set again, and the sender is the term
            // itself rather than this service. The null check covers the case of no subscribers.
            if (CurrentTermChanged != null)
            {
                CurrentTermChanged(CurrentTerm, new EventArgs());
            }
        }

        public async void SetCurrentCourse(CourseViewModel course)
        {
            // CurrentCourse is assigned before initialization and stays set if entering fails.
            // Passing null only clears it and shows no dialog.
            CurrentCourse = course;
            if (course != null)
            {
                await _metroMessageBoxService.ShowProgressDialog("正在进入课堂");

                var courseEnterInitializer = ServiceLocator.Current.GetInstance<ICourseEnterInitializer>();
                bool success = await courseEnterInitializer.Initialize();

                // The progress dialog is hidden before either branch, so navigation or the hint
                // only runs after it is gone.
                await _metroMessageBoxService.HideProgressDialog();
                if (success)
                {
                    _navigationService.GoToCourseMainPage();
                    // Published after navigation and carries the course that was entered.
                    _eventAggregator.GetEvent<CourseEnteredEvent>().Publish(CurrentCourse);
                }
                else
                {
                    await _metroMessageBoxService.ShowHint("进入课堂时发生了异常，请重试。");
                }
            }
        }

        public async Task SetShowingCourse(CourseViewModel course)
        {
            // ShowingCourse is updated before the lock check, so a call that arrives while a
            // dialog is being prepared changes the property but opens nothing.
            ShowingCourse = course;
            if (_locked) return;
            _locked = true;
            try
            {
                var messageBox = ServiceLocator.Current.GetInstance<CourseDetailPageMessageBox>();
                var datacontext = ServiceLocator.Current.GetInstance<CourseDetailPageMessageBoxViewModel>();
                var dialog = _metroMessageBoxService.WireUpDialogMessgaBox(messageBox, datacontext);
                datacontext.DetailedCourse = ShowingCourse;
                // A null course throws here when reading Model, and control ends in the catch.
                dialog.Title = "课堂信息:" + ShowingCourse.Model.Title;
                var detailCourseTask = _courseCenterWebApiService.GetCourseDetail(ShowingCourse.Model.Id);
                // The continuation runs on TaskUtility.Uits. If GetCourseDetail faulted,
                // detailTask.Result throws, the awaited continuation faults and the catch reports
                // it, so no dialog opens.
                await detailCourseTask.ContinueWith(detailTask =>
                    {
                        CourseDetailViewModel detailedCourse = ServiceLocator.Current.GetInstance<CourseDetailViewModel>();
                        detailedCourse.FillWithModel(detailTask.Result);
                        datacontext.DetailedCourse.CourseDetail = detailedCourse;
                    }, TaskUtility.Uits);
                await DialogManager.ShowMetroDialogAsync((MetroWindow)Application.Current.MainWindow, dialog);
            }
            catch (Exception e)
            {
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("获取课堂详细信息时发生错误");

                LogCls.WriteLog(LogCls.LogPath, "<CourseCenterBusinessService.SetShowingCourse>__________" + e.Message.ToString());
            }
            finally
            {
                _locked = false;
            }
        }

        public void InvokeLeaveCurrentCourseEvent()
        {
            // Publishes before clearing so subscribers receive the course being left. With no
            // current course, nothing is published.
            if (CurrentCourse != null)
            {
                _eventAggregator.GetEvent<CourseLeftEvent>().Publish(CurrentCourse);
                CurrentCourse = null;
            }
        }
    }
}
