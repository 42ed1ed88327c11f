/*
 * Pairs a member, given in the constructor, with an int progress in seconds and a caption built
 * from it. Setting Progress to a new value raises both Progress and ProgressMessage, so the
 * caption follows; for example 90 becomes a TimeSpan of 1 minute 30 seconds before formatting.
 */
using System;
using Client.Infrastructure.Extensions;
using Microsoft.Practices.Prism.ViewModel;
using Model.WebApi;

namespace Client.Infrastructure.ViewModel
{
    public class StudentProgressViewModel : NotificationObject
    {
        /// <summary>
        /// 学习进度 秒
        /// </summary>
        private int _progress;

        public StudentProgressViewModel(MemberViewModel stu)
        {
            Student = stu;
        }
        /// <summary>
        /// 查看的学生
        /// </summary>
        public MemberViewModel Student { get; set; }

        public int Progress
        {
            get { return _progress; }
            set
            {
                if (value == _progress) return;
                _progress = value;
                RaisePropertyChanged(() => Progress);
                RaisePropertyChanged(() => ProgressMessage);
            }
        }

        public string ProgressMessage
        {
            get
            {
                return "时长：" + TimeSpan.FromSeconds(Progress).ToStandardTimeSpan();
            }
        }
    }
}
