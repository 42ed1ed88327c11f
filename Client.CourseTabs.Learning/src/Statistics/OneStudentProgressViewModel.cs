/*
 * Holds the student currently chosen in a statistics view and loads that student's learning-unit
 * progress through the business service each time the selection changes to a non-null value. The
 * IsBusy flag lets only one load run at a time. When a load ends, the method compares the current
 * selection with the student it loaded and starts again if they differ. Failures are shown through
 * the reporting service and written to the log.
 */
namespace Client.CourseTabs.Learning.Statistics
{
    using System;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.ViewModel;
    using Client.Infrastructure.ViewModel;
    using Client.Infrastructure.ViewModelInterface;
    using Client.Infrastructure.ServiceInterface;

    public class OneStudentProgressViewModel : NotificationObject, IBusy
    {
        private bool _isBusy;
        private ProgressStudentViewModel _selectedStudent;
        private readonly IStatisticsBusinessService _statisticsBusinessService;
        private readonly IClientReportingService _clientReportingService;

        /// <summary>
        /// 获取或设置一个值，该值指示是否正忙。
        /// </summary>
        public bool IsBusy
        {
            get { return this._isBusy; }
            // Only this class changes the flag, and each change raises a notification so bound
            // views update.
            private set
            {
                this._isBusy = value;
                this.RaisePropertyChanged(() => this.IsBusy);
            }
        }

        public ProgressStudentViewModel SelectedStudent
        {
            get
            {
                return _selectedStudent;
            }
            set
            {
                _selectedStudent = value;
                this.RaisePropertyChanged(() => this.SelectedStudent);
                // HasStudentSelected is computed from SelectedStudent and cannot raise its own
                // notification, so it is raised here.
                this.RaisePropertyChanged(() => this.HasStudentSelected);
                // Setting the selection to null starts no load and leaves the earlier loaded
                // progress in place.
                if (value != null)
                {
                    this.UpdateCurrentStudent();
                }
            }
        }

        public async void UpdateCurrentStudent()
        {
            // A new selection made while a load is running waits for it: the running load then
            // loads the newly selected student.
            if (this.IsBusy)
            {
                return;
            }

            this.IsBusy = true;
            // The selection is captured before the await so that the check after the load can see
            // whether it changed meanwhile.
            var student = this.SelectedStudent;
            try
            {

                await this._statisticsBusinessService.UpdateCurrentStudentLearningUnitProgress(student);
            }
            catch (Exception ex)
            {
                this._clientReportingService.ReportError("获取该同学学习进度时发生了错误");
                PublishLogger.LogCls.WriteLog(
                    PublishLogger.LogCls.LogPath, "<OneStudentProgressViewModel.UpdateCurrentStudent>__________" + ex.Message.ToString());
            }
            finally
            {
                // The flag is cleared in finally because a stuck flag would make every later call
                // return early.
                this.IsBusy = false;
            }
            // Example: A is selected and its load starts. B is selected during the load, and that
            // call returns early. When A's load ends, B is not A, so B loads next. If the
            // selection went A, B, A, nothing reloads.
            if (this.SelectedStudent != null && this.SelectedStudent != student)
            {
                this.UpdateCurrentStudent();
            }
        }

        public bool HasStudentSelected
        {
            get { return this.SelectedStudent != null; }
        }

        /// <summary>
        /// 初始化OneStudentProgressViewModel类的新实例。
        /// </summary>
        public OneStudentProgressViewModel(IStatisticsBusinessService statisticsBusinessService, IClientReportingService clientReportingService)
        {
            this._statisticsBusinessService = statisticsBusinessService;
            this._clientReportingService = clientReportingService;
        }
    }
}
