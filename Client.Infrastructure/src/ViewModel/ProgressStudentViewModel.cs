/*
 * Pairs a member with a study-progress value in seconds. Progress raises a notification only when
 * the value actually changes, and FillWithStudent just stores the member without any notification.
 */
using System;
using Microsoft.Practices.Prism.ViewModel;

namespace Client.Infrastructure.ViewModel
{
    /// <summary>
    /// 学生课堂进度
    /// </summary>
    public class ProgressStudentViewModel : NotificationObject
    {
        private long _progress;

        public void FillWithStudent(MemberViewModel student)
        {
            Student = student;
        }

        /// <summary>
        /// 查看的学生
        /// </summary>
        public MemberViewModel Student { get; set; }

        /// <summary>
        /// 学习进度 秒
        /// </summary>
        public long Progress
        {
            get { return _progress; }
            set
            {
                if (value == _progress) return;
                _progress = value;
                RaisePropertyChanged(() => Progress);
            }
        }
    }
}
