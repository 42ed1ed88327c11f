/*
 * Runs the dialog that changes a course's chief teacher. InitializeCourseInfo must run first: it
 * copies the current course's teachers and preselects the one whose Id equals ChiefTeacherId. On
 * OK the dialog hides and the chosen teacher is sent to the server. The course detail is then
 * fetched and refilled so bindings on CurrentCourse show the new teacher. A failure shows an error
 * dialog and is collected and logged.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Client.CourseCenter.Interface;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using PublishLogger;
using Model.WebApi;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Events;

namespace Client.CourseCenter.CourseInfo
{
    public class CourseTeacherModifyMessageBoxViewModel : DialogViewModelBase
    {
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly ICourseCenterWebApiService _courseCenterWebApiService;
        private readonly ICourseInfoWebApiService _courseInfoWebApiService;
        private readonly IExceptionCollectingService _exceptionCollectingService;

        private ObservableCollection<MemberViewModel> _teachers;
        private MemberViewModel _selectedTeacher;
        private string _errorMessage;

        /// <summary>
        /// This flag is true while OnMessageBoxOk is between its awaits. A second OK during that
        /// time returns early instead of sending a second change.
        /// </summary>
        private bool _locked;


        public CourseViewModel CurrentCourse
        {
            get
            {
                return _courseCenterBusinessService.CurrentCourse;
            }
        }

        public ObservableCollection<MemberViewModel> Teachers
        {
            get
            {
                return _teachers;
            }
            set
            {
                _teachers = value;
                RaisePropertyChanged<ObservableCollection<MemberViewModel>>(() => Teachers);
            }
        }

        public MemberViewModel SelectedTeacher
        {
            get
            {
                return _selectedTeacher;
            }
            set
            {
                if (Equals(value, _selectedTeacher))
                {
                    return;
                }
                _selectedTeacher = value;
                RaisePropertyChanged<MemberViewModel>(() => SelectedTeacher);
            }
        }

        public CourseTeacherModifyMessageBoxViewModel(ICourseCenterBusinessService courseCenterBusinessService,
                                        ICourseCenterWebApiService courseCenterWebApiService,
                                        ICourseInfoWebApiService courseInfoWebApiService,
                                        IExceptionCollectingService exceptionCollectingService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _courseCenterWebApiService = courseCenterWebApiService;
            _courseInfoWebApiService = courseInfoWebApiService;
            _exceptionCollectingService = exceptionCollectingService;
        }

        public void InitializeCourseInfo()
        {
            // This builds a new collection from the detail's teachers, so the dialog's list is
            // separate from the course's own collection.
            Teachers = new ObservableCollection<MemberViewModel>(CurrentCourse.CourseDetail.Teachers);

            // SingleOrDefault gives null when no teacher matches, and throws if two teachers share
            // the chief's Id.
            SelectedTeacher = Teachers.SingleOrDefault(t => t.Model.Id == CurrentCourse.Model.ChiefTeacherId);
        }

        public async override void OnMessageBoxOk()
        {
            // The dialog closes before the lock check, so it closes even while an earlier change
            // is still running.
            await this.HideDialog();

            ErrorMessage = string.Empty;

            if (_locked)
            {
                return;
            }

            _locked = true;

            try
            {
                // With no teacher selected, this line throws, and the catch reports it as a failed
                // update.
                var teacherId = SelectedTeacher.Model.Id;

                await _courseInfoWebApiService.ModifyCourseTeacher(CurrentCourse.Model.Id, teacherId);

                // The detail is re-read from the server rather than edited locally, so the shown
                // teacher matches what the server stored.
                var temp = await _courseCenterWebApiService.GetCourseDetail(CurrentCourse.Model.Id);

                CurrentCourse.CourseDetail.FillWithModel(temp);

                // CurrentCourse is still the same object; raising the change makes bindings
                // re-read its refilled detail.
                RaisePropertyChanged(() => CurrentCourse);
            }
            catch (Exception ex)
            {
                // ModifyFailed is async void and not awaited, so collecting and logging continue
                // while the message is showing.
                ModifyFailed();
                _exceptionCollectingService.Collect(ex);

                LogCls.WriteLog(LogCls.LogPath, "<CourseTeacherModifyMessageBoxViewModel.OnMessageBoxOk>" + "__________" + ex.Message.ToString());
            }
            finally
            {
                // The lock is released on success and on failure, so the next OK is accepted.
                _locked = false;
            }
        }

        public async void ModifyFailed()
        {
            await
                     DialogManager.ShowMessageAsync((MetroWindow)Application.Current.MainWindow, "失败了", "更新课堂主讲教师时发生错误");

        }

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                if (value == _errorMessage)
                {
                    return;
                }
                _errorMessage = value;
                RaisePropertyChanged(() => ErrorMessage);
            }
        }
    }
}
