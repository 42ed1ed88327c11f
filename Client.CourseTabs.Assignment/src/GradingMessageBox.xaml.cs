/*
 * Shows a grading dialog for one student's assignment and sends the chosen grade to the server.
 * Assigning a student to the view model builds the prompt and a starting grade. The user then
 * either keeps a numeric grade or ticks the option to clear it. On OK the base dialog handling
 * runs first, then the grade goes to the assignment web API, with an empty string standing for a
 * cleared grade. Any failure is reported and logged, and the assignment main region always returns
 * to the student assignment panel.
 */
using System.Windows;
using System.Windows.Controls;
using Client.CourseTabs.Assignment.Interface;
using Client.CourseTabs.Assignment.ViewModel;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;

namespace Client.CourseTabs.Assignment
{
    #region 【类 评分提示框视图模型】

    /// <summary>
    /// 评分提示框
    /// </summary>
    public class GradingMessageBoxViewModel : DialogViewModelBase
    {
        /// <summary>
        /// 区域管理器
        /// </summary>
        private readonly IRegionManager _regionManager;

        /// <summary>
        /// Used only by OnMessageBoxOk to post the grade.
        /// </summary>
        private readonly IAssignmentWebApiService _assignmentWebApiService;
        /// <summary>
        /// When true, OnMessageBoxOk sends an empty grade instead of GradePoint.
        /// </summary>
        private bool _isClearGradePoint;
        private StudentAssignmentViewModel _studentAssignment;
        private double _gradePoint;
        private string _gradingHint;

        /// <summary>
        /// The order matters. The hint needs a non-null StudentAssignment, then a submitted grade
        /// is parsed, then anything below 0.1 becomes 80. TryParse writes the field directly and
        /// stores 0 when parsing fails, so GradePoint is raised afterwards. Unsubmitted work starts
        /// from 0 too, so it gets 80. For example, "92.5" gives 92.5, while "0" or "abc" gives 80.
        /// The clear-grade tick of the previous student is dropped.
        /// </summary>
        public StudentAssignmentViewModel StudentAssignment
        {
            get { return _studentAssignment; }
            set
            {
                _studentAssignment = value;
                GradingHint = string.Format("请为{0}同学的作业评分", StudentAssignment.Student.Model.Name);
                _gradePoint = 0;
                if (StudentAssignment.IsSubmited)
                {
                    double.TryParse(StudentAssignment.SubmitionDetailModel.GradePoint, out _gradePoint);
                }
                if (GradePoint < 0.1)
                {
                    GradePoint = 80;
                }
                RaisePropertyChanged(() => GradePoint);
                IsClearGradePoint = false;
                RaisePropertyChanged(() => StudentAssignment);
            }
        }

        public string GradingHint
        {
            get { return _gradingHint; }
            set
            {
                // Equal strings skip the notification, so setting the same prompt twice raises
                // nothing.
                if (value == _gradingHint)
                {
                    return;
                }
                _gradingHint = value;
                RaisePropertyChanged(() => GradingHint);
            }
        }

        public double GradePoint
        {
            get { return _gradePoint; }
            set
            {
                // An identical double is not raised again, so bindings only refresh on a real
                // change.
                if (value.Equals(_gradePoint))
                {
                    return;
                }
                _gradePoint = value;
                RaisePropertyChanged(() => GradePoint);
            }
        }

        public bool IsClearGradePoint
        {
            get { return _isClearGradePoint; }
            set
            {
                if (value.Equals(_isClearGradePoint))
                {
                    return;
                }
                _isClearGradePoint = value;
                RaisePropertyChanged(() => IsClearGradePoint);
                // GradePointEditable has no field of its own and is computed from this flag, so
                // its change must be announced here for bindings to refresh.
                RaisePropertyChanged(() => GradePointEditable);
            }
        }

        /// <summary>
        /// Inverse of IsClearGradePoint, so the grade entry is locked while the clear option is
        /// ticked.
        /// </summary>
        public bool GradePointEditable
        {
            get { return !IsClearGradePoint; }
        }

        #region 构造方法

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="regionManager">区域管理器</param>
        public GradingMessageBoxViewModel(IRegionManager regionManager,
            IAssignmentWebApiService assignmentWebApiService)
        {
            _regionManager = regionManager;
            _assignmentWebApiService = assignmentWebApiService;
            // Starting grade before any student is assigned; the StudentAssignment setter
            // recomputes it for each student.
            GradePoint = 80;
        }

        #endregion

        /// <summary>
        /// Because this is async void, the caller cannot await the upload, and errors from
        /// GradeAssignment are handled in the catch below.
        /// </summary>
        public override async void OnMessageBoxOk()
        {
            string gradePointString;
            // Runs the base OK handling before the request is sent, so it happens even when
            // grading fails.
            ClickOk();
            try
            {
                // double.ToString uses the current culture's default format, so the decimal
                // separator follows that culture.
                gradePointString = GradePoint.ToString();
                if (IsClearGradePoint)
                {
                    // A cleared grade is sent as an empty string rather than as a number.
                    gradePointString = string.Empty;
                }
                // The submission id comes from SubmitionDetailModel and the student id from
                // Student.Model, so both must be set on the assigned student.
                await _assignmentWebApiService.GradeAssignment(StudentAssignment.SubmitionDetailModel.Id,
                    StudentAssignment.Student.Model.Id, gradePointString);
            }
            catch (System.Exception ex)
            {
                // The user sees only a fixed failure message, while the exception text goes to the
                // log file.
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("评分失败");
                PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<GradingMessageBoxViewModel.OnMessageBoxOk>__________" + ex.Message.ToString());
            }
            finally
            {
                // Runs whether grading succeeded or failed, returning the assignment main region
                // to the student panel.
                _regionManager.Regions[Constants.AssignmentMainRegion].RequestNavigate("StudentAssignmentPanel");
            }
        }
        /// <summary>
        /// Lets the async override reach the base implementation of the same method.
        /// </summary>
        void ClickOk()
        {
            base.OnMessageBoxOk();
        }
    }

    #endregion 
    #region 【类 提示框  GradingMessageBox.xaml 的交互逻辑】

    /// <summary>
    /// 评分提示框
    /// </summary>
    public partial class GradingMessageBox : UserControl
    {
        #region 构造方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public GradingMessageBox(GradingMessageBoxViewModel gradingMessageBoxViewModel)
        {
            // Set before InitializeComponent, so bindings declared in the XAML resolve against the
            // view model as soon as it loads.
            DataContext = gradingMessageBoxViewModel;
            InitializeComponent();
        }

        #endregion


    }
    #endregion
}
