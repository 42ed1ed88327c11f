/*
 * Backs the course catalog panel, which works in one of two modes: showing the course structure or
 * showing progress. The catalog and its course and special topic collections are read live from
 * the learning panel business service, and the course from the course center service. The two
 * visibility flags are computed from Mode and the current course and re-announced when
 * CourseEnteredEvent arrives. CatalogUpdated re-announces only CourseCatalog. The two new-topic
 * commands forward straight to the business service.
 */
using System;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ViewModel;
using Client.CourseTabs.Learning.Learning;
using System.Collections.ObjectModel;
using Client.Infrastructure;
using Model.WebApi;
using Microsoft.Practices.Prism.Commands;
using Client.Infrastructure.ViewModel.Folder;

namespace Client.CourseTabs.Learning.Panel
{
    public class CatalogContentPanelViewModel : NotificationObject
    {
        #region define
        private readonly IEventAggregator _eventAggregator;
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly ILearningPanelBusinessService _learningPanelBusinessService;

        public enum CatalogUsage
        {
            /// <summary>
            /// The members are numbered 1 and 2, so Mode's default of 0 matches neither. Until
            /// SetSturctMode or SetProgressMode is called, both NewTopicVisiblity and
            /// ProgressVisiblity are false.
            /// </summary>
            ForStructShow = 1,
            ForProgressShow = 2
        }
        #endregion

        #region ctor
        /// <summary>
        /// Changing Mode raises no notification, so bound visibility only follows a mode change at
        /// the next CourseEntered.
        /// </summary>
        public CatalogUsage Mode { get; set; }

        public CatalogViewModel CourseCatalog
        {
            get { return _learningPanelBusinessService.Catalog; }
        }

        public CourseViewModel CurrentCourse
        {
            get { return _courseCenterBusinessService.CurrentCourse; }
        }

        /// <summary>
        /// Read through Catalog on each get. When CatalogUpdated fires, CourseCatalog is announced
        /// but CourseTopics and SpecialTopics are not.
        /// </summary>
        public ObservableCollection<TopicViewModel> CourseTopics
        {
            get { return _learningPanelBusinessService.Catalog.CourseTopics; }
        }

        public ObservableCollection<TopicViewModel> SpecialTopics
        {
            get { return _learningPanelBusinessService.Catalog.SpecialTopics; }
        }

        public DelegateCommand NewCourseTopicCommand { get; set; }
        public DelegateCommand NewSpecialTopicCommand { get; set; }
        /// <summary>
        /// True only when a course is current, its IsAboveAssistant is true, and the mode is
        /// ForStructShow. For example, an above-assistant course in ForProgressShow gives false.
        /// </summary>
        public bool NewTopicVisiblity
        {
            get
            {
                if (CurrentCourse == null)
                {
                    return false;
                }

                if (CurrentCourse.IsAboveAssistant && Mode == CatalogUsage.ForStructShow)
                {
                    return true;
                }

                return false;
            }
        }

        public bool ProgressVisiblity
        {
            get
            {
                return (Mode == CatalogUsage.ForProgressShow);
            }
        }

        public void SetSturctMode()
        {
            Mode = CatalogUsage.ForStructShow;
        }

        public void SetProgressMode()
        {
            Mode = CatalogUsage.ForProgressShow;
        }

        public CatalogContentPanelViewModel(IEventAggregator eventAggregator, ICourseCenterBusinessService courseCenterBusinessService, ILearningPanelBusinessService learningPanelBusinessService)
        {
            _eventAggregator = eventAggregator;
            _courseCenterBusinessService = courseCenterBusinessService;
            _learningPanelBusinessService = learningPanelBusinessService;

            // Subscribing to the service's CatalogUpdated event gives the service a reference to
            // this instance.
            _eventAggregator.GetEvent<CourseEnteredEvent>().Subscribe(CourseEntered);
            _learningPanelBusinessService.CatalogUpdated += _learningPanelBusinessService_CatalogUpdated;
            NewCourseTopicCommand = new DelegateCommand(NewCourseTopic);
            NewSpecialTopicCommand = new DelegateCommand(NewSpecialTopic);
        }
        
        #endregion

        #region event

        /// <summary>
        /// The properties are re-read from the services rather than taken from the course argument.
        /// </summary>
        private void CourseEntered(CourseViewModel course)
        {
            RaisePropertyChanged(() => CurrentCourse);
            RaisePropertyChanged(()=>ProgressVisiblity);
            RaisePropertyChanged(()=>NewTopicVisiblity);
        }

        #endregion

        void NewCourseTopic()
        {
            _learningPanelBusinessService.NewCourseTopic();
        }

        void NewSpecialTopic()
        {
            _learningPanelBusinessService.NewSpecialTopic();
        }

        void _learningPanelBusinessService_CatalogUpdated(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => CourseCatalog);
        }    
    }
}
