/*
 * View model for a course's settings tab. It offers commands that open MahApps Metro dialogs to
 * edit the course description and lead teacher, upload dialogs for the syllabus, teaching
 * calendar, team info and course logo, and a command to download an attachment. Upload callbacks
 * send the new file id or URL to the course info web API, then call UpdateDetail, which refetches
 * the course detail and raises a change on CurrentCourse. CurrentCourse lives in the shared
 * business service, and a CourseEnteredEvent subscription re-raises it so bindings follow course
 * switches. The _locked flag makes the dialog and server-update paths ignore calls made while one
 * is still running.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Client.CourseCenter.Interface;
using Client.Infrastructure;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModelInterface;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using Model.Behavior;
using Model.WebApi;
using PublishLogger;

namespace Client.CourseCenter.CourseInfo
{
    public class CourseInfoPanelViewModel : NotificationObject, ICourseTabItemViewModel
    {
        /// <summary>
        /// Hint text handed to the attachment upload dialog; it states the same types and limit as
        /// SupportedFileTypeAndSize.
        /// </summary>
        private const string RequirementText = "上传文件要求：doc、docx、pdf，小于2M";
        /// <summary>
        /// Hint text handed to the logo upload dialog; it matches LogoSupportedFileTypeAndSize.
        /// </summary>
        private const string LogoRequirementText = "上传文件要求：jpg、png，小于500k，形状为正方形，128x128像素为佳。\r\n建议选择教师自己的照片或学科相关主题图片。";
        /// <summary>
        /// Extensions accepted for course attachments, each paired with a byte limit: 2*1024*1024 =
        /// 2,097,152 bytes (2 MB).
        /// </summary>
        private static readonly List<TypeSizeMapping> SupportedFileTypeAndSize = new List<TypeSizeMapping>
        {
            new TypeSizeMapping(".doc", 2*1024*1024),
            new TypeSizeMapping(".docx", 2*1024*1024),
            new TypeSizeMapping(".pdf", 2*1024*1024)
        };
        /// <summary>
        /// Extensions accepted for the course logo, each limited to 512*1024 = 524,288 bytes (500
        /// KB).
        /// </summary>
        private static readonly List<TypeSizeMapping> LogoSupportedFileTypeAndSize = new List<TypeSizeMapping>
        {
            new TypeSizeMapping(".jpg", 512 * 1024),
            new TypeSizeMapping(".png", 512 * 1024),
        };
        
        private readonly IExceptionCollectingService _exceptionCollectingService;
        private readonly ICourseInfoAttachmentService _courseInfoAttachmentService;
        private readonly ICourseInfoWebApiService _courseInfoWebApiService;
        private readonly IMetroMessageBoxService _metroMessageBoxService;
        private readonly ICourseCenterWebApiService _courseCenterWebApiService;
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        /// <summary>
        /// Re-entry guard shared by EditCourseTeacher, EditCourseDescrition, LogoUploaded and
        /// ModifyInfo. While it is set, any of them returns at once without doing anything, and
        /// each clears it in finally so an exception cannot leave it set.
        /// </summary>
        private bool _locked;
        public string Header
        {
            get { return "设置"; }
        }

        public TabEnum Tab
        {
            get { return TabEnum.CourseInfoTab; }
        }

        /// <summary>
        /// Not stored here. It reads the business service on every get, so raising a change on this
        /// property makes bindings pick up whichever course is current.
        /// </summary>
        public CourseViewModel CurrentCourse
        {
            get { return _courseCenterBusinessService.CurrentCourse; }
        }

        public DelegateCommand<string> DownloadAttachmentCommand { get; set; }
        public DelegateCommand EditCalendarCommand { get; set; }
        public DelegateCommand EditTeamInfoCommand { get; set; }
        public DelegateCommand EditSyllabusCommand { get; set; }

        public DelegateCommand EditCourseDescriptionCommand { get; set; }
        public DelegateCommand EditCourseTeacherCommand { get; set; }
        public DelegateCommand ChangeLogoCommand { get; set; }
        public CourseInfoPanelViewModel(IEventAggregator eventAggregator,
            IExceptionCollectingService exceptionCollectingService, 
            ICourseInfoAttachmentService courseInfoAttachmentService,
            ICourseInfoWebApiService courseInfoWebApiService,
            IMetroMessageBoxService metroMessageBoxService,
            ICourseCenterWebApiService courseCenterWebApiService,
            ICourseCenterBusinessService courseCenterBusinessService)
        {
            _exceptionCollectingService = exceptionCollectingService;
            _courseInfoAttachmentService = courseInfoAttachmentService;
            _courseInfoWebApiService = courseInfoWebApiService;
            _metroMessageBoxService = metroMessageBoxService;
            _courseCenterWebApiService = courseCenterWebApiService;
            _courseCenterBusinessService = courseCenterBusinessService;

            EditCourseDescriptionCommand=new DelegateCommand(EditCourseDescrition);
            EditCourseTeacherCommand=new DelegateCommand(EditCourseTeacher);
            // The three attachment commands share GoEditCourseAttachment and differ only in the
            // callback, which picks the web API call that stores the uploaded file.
            EditSyllabusCommand = new DelegateCommand(()=> GoEditCourseAttachment("更新课堂大纲", SyllabusAttachementUploaded));
            EditCalendarCommand = new DelegateCommand(() => GoEditCourseAttachment("更新教学日历信息", CalendarAttachemnetUploaded));
            EditTeamInfoCommand = new DelegateCommand(() => GoEditCourseAttachment("更新教师/教学团队信息", TeamInfoAttachemnetUploaded));
            ChangeLogoCommand = new DelegateCommand(ChangeLogo);
            DownloadAttachmentCommand=new DelegateCommand<string>(DownloadAttachment);
            // Keeps the tab bound to the right course when the user enters another one.
            eventAggregator.GetEvent<CourseEnteredEvent>().Subscribe(CourseCenterBusinessServiceCourseEntered);
        }

        private async void EditCourseTeacher()
        {
            // A second click while a dialog is opening is dropped.
            if (_locked) return;
            _locked = true;
            try
            {
                var view = ServiceLocator.Current.GetInstance<CourseTeacherModifyMessageBox>();
                var vm = ServiceLocator.Current.GetInstance<CourseTeacherModifyMessageBoxViewModel>();
                var messageBox = _metroMessageBoxService.WireUpDialogMessgaBox(view, vm);
                // Filled before the dialog is shown, so it opens with the current values.
                vm.InitializeCourseInfo();
                messageBox.Title = "更改主讲教师";
                // _locked stays set until this await returns.
                await DialogManager.ShowMetroDialogAsync((MetroWindow)Application.Current.MainWindow, messageBox);
            }
            catch (Exception ex)
            {
                _exceptionCollectingService.Collect(ex);
                LogCls.WriteLog(LogCls.LogPath, "Client.CourseCenter.CourseInfo.CourseInfoPanelViewModel.EditCourseTeacher__________" + ex.Message);
            }
            finally
            {
                _locked = false;
            }
        }

        private async void ChangeLogo()
        {
           // LogoUploaded runs as the callback once the upload dialog has a file.
           await _metroMessageBoxService.ShowUploadFileMessageBox(LogoSupportedFileTypeAndSize, LogoRequirementText, LogoUploaded);
        }

        /// <summary>
        /// async void, so callers cannot await it or see its errors. Failures are collected and
        /// logged here. On success, the fetched detail is copied into the existing CourseDetail
        /// object, and the change on CurrentCourse is raised so the view re-reads it.
        /// </summary>
        public async void UpdateDetail()
        {
            try
            {
                var detail=await _courseCenterWebApiService.GetCourseDetail(CurrentCourse.Model.Id);
                CurrentCourse.CourseDetail.FillWithModel(detail);
                RaisePropertyChanged(() => CurrentCourse);
            }
            catch (Exception ex)
            {
                _exceptionCollectingService.Collect(ex);
                LogCls.WriteLog(LogCls.LogPath, "Client.CourseCenter.CourseInfo.CourseInfoPanelViewModel.UpdateDetail__________" + ex.Message);
            }
        }

        private async void LogoUploaded(JsonFilePostModel uploadedLogo)
        {
            if (_locked) return;
            _locked = true;
            try
            {
                // The server receives the uploaded file's UrlOrg, not a file id, as the new icon.
                await _courseInfoWebApiService.ModifyCourseIcon(CurrentCourse.Model.Id, uploadedLogo.UrlOrg);
                // The refresh is started but not awaited, so _locked is cleared before the new
                // detail arrives.
                UpdateDetail();
            }
            catch (Exception ex)
            {
                // The user sees a hint, and the error is also collected and logged.
                ModifyFailed();
                _exceptionCollectingService.Collect(ex);
                LogCls.WriteLog(LogCls.LogPath, "Client.CourseCenter.CourseInfo.CourseInfoPanelViewModel.LogoUploaded__________" + ex.Message);
            }
            finally
            {
                _locked = false;
            }
        }

        public async void ModifyFailed()
        {
            await _metroMessageBoxService.ShowHint("更新课堂图标发生错误");
        }

        public void OnTabNavigated()
        {
        }

        /// <summary>
        /// The course argument is not used. The current course is always read from the business
        /// service.
        /// </summary>
        private void CourseCenterBusinessServiceCourseEntered(CourseViewModel course)
        {
            RaisePropertyChanged(()=>CurrentCourse);
        }

        private async void DownloadAttachment(string attachid)
        {
            // Only the attachment id is passed on; the attachment service does the download.
            _courseInfoAttachmentService.DownloadCourseInfoAttachment(attachid);
        }
        protected SimpleDialog CourseAttachementUploadDialog { get; set; }

        public async void GoEditCourseAttachment(string title, Action<FileModel> attachuploaded)
        {
            // attachuploaded gets the uploaded FileModel, whose Id ModifyInfo sends to the server.
            await _metroMessageBoxService.ShowUploadAttachmentMessageBox(SupportedFileTypeAndSize, RequirementText, attachuploaded);
        }

        private async void SyllabusAttachementUploaded(FileModel fileModel)
        {
            // The web API service is fetched from the service locator each time this lambda runs,
            // not taken from the injected field.
            await ModifyInfo((courseid, attachid) =>
             ServiceLocator.Current.GetInstance<ICourseInfoWebApiService>().ModifyCourseSyllabus(courseid, attachid),
               fileModel);
            // Runs after ModifyInfo finishes, even if ModifyInfo failed or returned early because
            // of _locked.
            UpdateDetail();
            
        }

        private async void CalendarAttachemnetUploaded(FileModel fileModel)
        {
            await ModifyInfo((courseid,attachid)=>
             ServiceLocator.Current.GetInstance<ICourseInfoWebApiService>().ModifyCourseCalendar(courseid, attachid),
               fileModel);
            UpdateDetail();
        }

        private async void TeamInfoAttachemnetUploaded(FileModel fileModel)
        {
            await ModifyInfo((courseid, attachid) =>
             ServiceLocator.Current.GetInstance<ICourseInfoWebApiService>().ModifyCourseTeamInfo(courseid, attachid),
               fileModel);
            UpdateDetail();
        }

        /// <summary>
        /// Calls action with (current course id, uploaded file id), then shows a success message.
        /// Errors are reported through the client reporting service and logged, not rethrown, so
        /// the uploaded callbacks go on to refresh either way. If _locked is already set, it
        /// returns without calling action or showing anything.
        /// </summary>
        public async Task ModifyInfo(Func<string, string, Task> action, FileModel fileModel)
        {
            if (_locked) return;
            _locked = true;
            try
            {
                await action(CurrentCourse.Model.Id, fileModel.Id);
                // The success message is inside the try, so an error while showing it is reported
                // as a failed update.
                await
                    ((MetroWindow)Application.Current.MainWindow).ShowMessageAsync("成功", "更新成功");
            }
            catch (Exception ex)
            {
                {
                    ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("更新该课堂信息信息失败");
                    LogCls.WriteLog(LogCls.LogPath, "ModifyInfo__________" + ex.Message);
                }
            }
            finally
            {
                _locked = false;
            }
        }

        private async void EditCourseDescrition()
        {
            // Same guard and dialog sequence as EditCourseTeacher, with the description editor's
            // view and view model.
            if (_locked) return;
            _locked = true;
            try
            {
                var view = ServiceLocator.Current.GetInstance<CourseDescriptionModifyMessageBox>();
                var vm = ServiceLocator.Current.GetInstance<CourseDescriptionModifyMessageBoxViewModel>();
                var messageBox = _metroMessageBoxService.WireUpDialogMessgaBox(view, vm);
                vm.InitializeCourseInfo();
                messageBox.Title = "编辑课堂信息";
                await DialogManager.ShowMetroDialogAsync((MetroWindow)Application.Current.MainWindow, messageBox);
            }
            catch (Exception ex)
            {
                _exceptionCollectingService.Collect(ex);
                // The log tag differs from the full type-and-method prefix the other handlers use.
                LogCls.WriteLog(LogCls.LogPath, "<EditCourseDescrition>__________" + ex.Message);
            }
            finally
            {
                _locked = false;
            }
        }
    }
}
