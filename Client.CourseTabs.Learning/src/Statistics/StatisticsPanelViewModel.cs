/*
 * View model for the statistics tab of a course, showing learning progress. It keeps Classes in
 * step with the member service: each StudentsUpdated notification regroups the current students by
 * class code into progress class view models. When the tab is navigated to, users above assistant
 * level get progress for the whole course, loaded over Classes as built by the latest student
 * update. Other users get only their own progress, placed into the shared CurrentStudentProgress.
 * IsBusy guards the load against re-entry while it runs.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Infrastructure;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModelInterface;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using Model.Behavior;
using Model.WebApi;

namespace Client.CourseTabs.Learning.Statistics
{
    public class StatisticsPanelViewModel : NotificationObject, ICourseTabItemViewModel
    {
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly ICourseMemberBusinessService _courseMemberBusinessService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IClientReportingService _clientReportingService;
        private readonly IStatisticsBusinessService _statisticsBusinessService;
        private readonly OneStudentProgressViewModel _currentStudentProgress;

        /// <summary>
        /// Set for the duration of OnTabNavigated; a second navigation that arrives during an await
        /// returns early instead of starting another load.
        /// </summary>
        private bool _isBusy;
        private int _selectedIndex;

        public string Header
        {
            get { return "统计"; }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            private set
            {
                _isBusy = value;
                RaisePropertyChanged(()=>IsBusy);
            }
        }

        public TabEnum Tab { get { return TabEnum.MyStatistics; } }


        public ObservableCollection<ProgressClassViewModel> Classes { get; set; } 

  

        public StatisticsPanelViewModel(ICourseCenterBusinessService courseCenterBusinessService,
                                        ICourseMemberBusinessService courseMemberBusinessService,
                                        IEventAggregator eventAggregator,
                                        IClientReportingService clientReportingService,
                                        IStatisticsBusinessService statisticsBusinessService,
                                        OneStudentProgressViewModel currentStudentProgress)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _courseMemberBusinessService = courseMemberBusinessService;
            
            _eventAggregator = eventAggregator;
            _clientReportingService = clientReportingService;
            _statisticsBusinessService = statisticsBusinessService;
            _currentStudentProgress = currentStudentProgress;

            // Both subscriptions last for the life of this view model. Course changes only refresh
            // CurrentCourse, while student updates rebuild Classes.
            _eventAggregator.GetEvent<CourseEnteredEvent>().Subscribe(CourseEntered);
            _courseMemberBusinessService.StudentsUpdated += courseMemberBusinessService_StudentsUpdated;
            Classes=new ObservableCollection<ProgressClassViewModel>();
            
        }

        /// <summary>
        /// Rebuilds Classes from scratch on every student update, so classes from an earlier course
        /// or list do not remain.
        /// </summary>
        private void courseMemberBusinessService_StudentsUpdated(object sender, EventArgs e)
        {
            Classes.Clear();
            // Each member's Model is cast to StudentModel; any other model type would throw
            // InvalidCastException here. For example, students in classes A, A, B give two groups:
            // A with two members and B with one.
            var studentsByClass = _courseMemberBusinessService.studentsTemp.GroupBy(stu => ((StudentModel)stu.Model).ClassCode);
            var courseClasses = new ObservableCollection<Member.CourseClassViewModel>();
            foreach (var stuClassGroup in studentsByClass)
            {
                courseClasses.Add(new Member.CourseClassViewModel
                            {
                                ClassCode = stuClassGroup.Key,
                                Students = new ObservableCollection<MemberViewModel>(stuClassGroup)
                            });
            }
            foreach (var courseClass in courseClasses)
            {
                // Each member class is turned into a progress class resolved from the service
                // locator, which then fills itself from that class's students.
                var tempClass = ServiceLocator.Current.GetInstance<ProgressClassViewModel>();
                tempClass.FillWithMemberClass(courseClass);
                Classes.Add(tempClass);
                // After the first class is added, the first class is selected. If no students
                // exist, the loop never runs and SelectedIndex keeps its previous value.
                if (Classes.Any())
                {
                    SelectedIndex = 0;
                }
            }

        }

        /// <summary>
        /// Being async void, it catches every failure itself, since no caller can observe an
        /// exception. The selected student is cleared before loading so stale progress is not shown
        /// during the load.
        /// </summary>
        public async void OnTabNavigated()
        {
            if (IsBusy) return;
            IsBusy = true;
            CurrentStudentProgress.SelectedStudent = null;
            try
            {
                if (_courseCenterBusinessService.CurrentCourse.IsAboveAssistant)
                {
                    await _statisticsBusinessService.UpdateWholeCourseProgress(Classes);
                }
                else
                {
                    // The count check is the precondition for UpdateMe, which reads Me[0].
                    if (_courseMemberBusinessService.CourseMemberContainer.Me.Count>=1)
                    {
                        UpdateMe();
                    }
                }
            }
            catch (Exception e)
            {
                _clientReportingService.ReportError("获取学习进度时发生了错误");
                PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<StatisticsPanelViewModel.OnTabNavigated>__________" + e.Message.ToString());
            }
            finally
            {
                // The busy flag is cleared on both success and failure, so a later navigation can
                // load again.
                IsBusy = false;
            }
        }

        /// <summary>
        /// CurrentCourse reads through to the course service, so only a change notification is
        /// needed here.
        /// </summary>
        private void CourseEntered(CourseViewModel course)
        {
            RaisePropertyChanged(() => CurrentCourse);
        }

        public CourseViewModel CurrentCourse
        {
            get { return _courseCenterBusinessService.CurrentCourse; }
        }

        public OneStudentProgressViewModel CurrentStudentProgress
        {
            get
            {
                return _currentStudentProgress;
            }   
        }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                _selectedIndex = value;
                RaisePropertyChanged(() => SelectedIndex);
            }
        }

        /// <summary>
        /// Requires at least one entry in Me. It wraps the first entry in a progress student view
        /// model and makes it the selected student.
        /// </summary>
        public void UpdateMe()
        {
            var me=_courseMemberBusinessService.CourseMemberContainer.Me[0];
            var item = ServiceLocator.Current.GetInstance<ProgressStudentViewModel>();
            item.FillWithStudent(me);
            CurrentStudentProgress.SelectedStudent = item;
        }

        /// <summary>
        /// Page counts are stored as strings; each setter raises change notification for bindings.
        /// </summary>
        private string _pagesNum;

        public string PagesNum 
        {
            get
            {
                return _pagesNum;
            }
            set
            {
                _pagesNum = value;
                RaisePropertyChanged(() => PagesNum);
            }
        }
        

        private string _currentPagesNum;

        public string CurrentPagesNum
        {
            get
            {
                return _currentPagesNum;
            }
            set
            {
                _currentPagesNum = value;
                RaisePropertyChanged(() => CurrentPagesNum);
            }
        }
    }
}
