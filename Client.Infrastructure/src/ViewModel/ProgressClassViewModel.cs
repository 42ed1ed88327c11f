/*
 * Holds one class's study-progress list, built from a member tab's class, and exports it through
 * an injected exporter. FillWithMemberClass copies the class code and appends one
 * ProgressStudentViewModel per student, each wrapping the same MemberViewModel object. It does not
 * clear Students first, so each call adds to the list. The constructor also stores itself in a
 * public static field, which therefore refers to the most recently built instance.
 */
using System.Collections.Generic;
using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;

namespace Client.Infrastructure.ViewModel
{
    /// <summary>
    /// 课堂进度
    /// </summary>
    public class ProgressClassViewModel : NotificationObject
    {
        public static ProgressClassViewModel instanceProgressClassViewModel;
        /// <summary>
        /// 选项卡数据
        /// </summary>
        public string ClassCode { get; set; }

        /// <summary>
        /// 学生列表
        /// </summary>
        private List<ProgressStudentViewModel> _students;
        public List<ProgressStudentViewModel> Students
        {
            get
            {
                return _students;
            }
            set
            {
                if (Equals(value, _students))
                {
                    return;
                }
                _students = value;
                RaisePropertyChanged(() => Students);
            }
        }
        
        /// <summary>
        /// 初始化 分配
        /// </summary>
        /// <param name="exporter"></param>
        public ProgressClassViewModel(IExporter exporter)
        {
            _exporter = exporter;
            Students = new List<ProgressStudentViewModel>();
            ExportCommand = new DelegateCommand(ExportToFile);
            instanceProgressClassViewModel = this;
        }

        /// <summary>
        /// 导出到文件
        /// </summary>
        private void ExportToFile()
        {
            // The exporter receives the current list, with whatever progress values are set at
            // that moment.
            _exporter.ExportStatisticToXlsx(Students);
        }

        /// <summary>
        /// 统计导出
        /// </summary>
        private readonly IExporter _exporter;

        /// <summary>
        /// 用member中的 classcode与students填充
        /// </summary>
        public void FillWithMemberClass(CourseTabs.Member.CourseClassViewModel memberclass)
        {
            ClassCode = memberclass.ClassCode;
            foreach (var student in memberclass.Students)
            {
                // 将member数据用于progress
                var stu = ServiceLocator.Current.GetInstance<ProgressStudentViewModel>();
                stu.FillWithStudent(student);
                Students.Add(stu);
            }
        }

        public DelegateCommand ExportCommand { get; set; }

        private int _pagesNum;

        /// <summary>
        /// The total page count and current page are plain notified values; nothing in this class
        /// sets or checks them.
        /// </summary>
        public int PagesNum
        {
            get { return _pagesNum; }
            set
            {
                _pagesNum = value;
                RaisePropertyChanged(() => PagesNum);
            }
        }//该班的总页数

        private int _currentPagesNum;

        public int CurrentPagesNum
        {
            get { return _currentPagesNum; }
            set { _currentPagesNum = value; RaisePropertyChanged(() => CurrentPagesNum); }
        }
    }
}
