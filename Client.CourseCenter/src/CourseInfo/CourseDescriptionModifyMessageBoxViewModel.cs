/*
 * Lets the user edit the current course's description in a dialog. InitializeCourseInfo copies the
 * stored description into the bindable Description property. Confirming the dialog sends the
 * edited text to the course-info web API, then reloads the course detail from the other web API
 * into the shared CurrentCourse. A failure shows a hint, is collected and is logged. The _locked
 * flag skips a confirmation that arrives while an earlier save is still running.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Client.CourseCenter.Interface;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using MahApps.Metro.Controls.Dialogs;
using PublishLogger;

namespace Client.CourseCenter.CourseInfo
{
    public class CourseDescriptionModifyMessageBoxViewModel : DialogViewModelBase
    {
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        private readonly IMetroMessageBoxService _metroMessageBoxService;

        private readonly ICourseCenterWebApiService _courseCenterWebApiService;

        private readonly IExceptionCollectingService _exceptionCollectingService;

        private readonly ICourseInfoWebApiService _courseInfoWebApiService;

        public CourseDescriptionModifyMessageBoxViewModel(
            ICourseCenterBusinessService courseCenterBusinessService,
            IMetroMessageBoxService metroMessageBoxService,
            ICourseCenterWebApiService courseCenterWebApiService,
            IExceptionCollectingService exceptionCollectingService,
            ICourseInfoWebApiService courseInfoWebApiService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _metroMessageBoxService = metroMessageBoxService;
            _courseCenterWebApiService = courseCenterWebApiService;
            _exceptionCollectingService = exceptionCollectingService;
            _courseInfoWebApiService = courseInfoWebApiService;
        }

        protected SimpleDialog LogoDialog { get; set; }

        public CourseViewModel CurrentCourse
        {
            // Read through the business service on each access, so the dialog always works on
            // whichever course is current at that moment.
            get { return _courseCenterBusinessService.CurrentCourse; }
        }

        private string _description;

        public string Description
        {
            get { return _description; }
            set
            {
                // Assigning the same text again raises no change notification.
                if (value == _description) return;
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        public void InitializeCourseInfo()
        {
            // Description stays null until this runs, so it must be called before the dialog is
            // shown.
            Description = CurrentCourse.CourseDetail.Description;
        }

        private bool _locked;

        #region 事件处理

        public override async void OnMessageBoxOk()
        {
            // The dialog is hidden before the lock check, so a repeated OK still closes it even
            // when its save is skipped.
            await HideDialog();
            if (_locked) return;
            _locked = true;
            try
            {
                await
                    _courseInfoWebApiService.ModifyCourseDescription(CurrentCourse.Model.Id, Description);
                // The detail is refilled from the server's response rather than from the edited
                // text.
                var courseModel = await _courseCenterWebApiService.GetCourseDetail(CurrentCourse.Model.Id);
                CurrentCourse.CourseDetail.FillWithModel(courseModel);
                // The course object is updated in place, so this notification makes bindings on
                // CurrentCourse read it again.
                RaisePropertyChanged(() => CurrentCourse);
            }
            catch (Exception ex)
            {
                // ModifyFailed is not awaited, so collection and logging go ahead while the hint
                // is still showing.
                ModifyFailed();
                _exceptionCollectingService.Collect(ex);
                LogCls.WriteLog(LogCls.LogPath, "Client.CourseCenter.CourseInfo.CourseDescriptionModifyMessageBoxViewModel.OnMessageBoxOk__________" + ex.Message.ToString());
            }
            finally
            {
                // Runs after both success and failure, so a failed save does not block later
                // saves.
                _locked = false;
            }
        }

        public async void ModifyFailed()
        {
            await _metroMessageBoxService.ShowHint("更新课堂简介信息时发生错误");
        }
        #endregion
    }
}
