/*
 * Holds one class code and its students for display. The Students setter raises a change
 * notification so a view rebinds when the whole collection is replaced. Adding or removing single
 * students is reported by the ObservableCollection itself.
 */
using System.Collections.ObjectModel;
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.ViewModel;

namespace Client.CourseTabs.Member
{
    /// <summary>
    /// 课堂显示
    /// </summary>
    public class CourseClassViewModel : NotificationObject
    {
        /// <summary>
        /// 课程县学生显示
        /// </summary>
        public string ClassCode { get; set; }

        private ObservableCollection<MemberViewModel> _students;
        /// <summary>
        /// 学生集合
        /// </summary>
        public ObservableCollection<MemberViewModel> Students
        {
            get
            {
                return _students;
            }
            set
            {
                _students = value;
                RaisePropertyChanged(() => Students);
            }
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public CourseClassViewModel()
        {
            Students = new ObservableCollection<MemberViewModel>();
        }
    }
}
