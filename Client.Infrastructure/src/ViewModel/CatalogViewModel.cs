/*
 * Splits a course's topic models into two display lists, course topics and special topics, and
 * builds the bracketed count captions shown for them. FillWithModel keeps the raw models, empties
 * both lists and groups the input by TopicType. It creates one TopicViewModel per model through
 * the service locator; a topic of any other type goes into neither list. The caption properties
 * read the current course from the course-center service each time they are read, so FillWithModel
 * raises their change notifications at the end to refresh the counts. The constructor creates the
 * two collections that FillWithModel clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.ViewModel;
using Model.WebApi;
using CommonServiceLocator;
using System.Collections.ObjectModel;

namespace Client.Infrastructure.ViewModel
{
    /// <summary>
    /// 目录
    /// 展示课程主题 (课程目录)  以及专题 ()
    /// </summary>
    public class CatalogViewModel : NotificationObject
    {
        /// <summary>
        /// Read by both caption getters to find the current course and the user's role in it.
        /// </summary>
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly IMetroMessageBoxService _metroMessageBoxService;

        /// <summary>
        /// 课程主题和专题的模型集合
        /// </summary>
        public IEnumerable<Model.WebApi.TopicModel> Model { get; set; }

        /// <summary>
        /// 课程业务数据模型用于转二层数据
        /// </summary>
        /// <param name="cm"></param>
        public void FillWithModel(IEnumerable<TopicModel> cm)
        {
            Model = cm;

            // 先清除数据
            CourseTopics.Clear();
            // Emptying both lists first means a repeated call replaces the topics instead of
            // appending to them.
            SpecialTopics.Clear();

            // 主题和专题
            var topicGroups = 
                from t in cm 
                group t by t.TopicType;

            foreach (var topicGroup in topicGroups)
            {
                if (topicGroup.Key == TopicTyepEnum.Course)
                {
                    foreach (var topicModel in topicGroup)
                    {
                        // Each topic view model comes from the container, so its own dependencies
                        // are supplied there; its FillWithModel then copies in the single topic.
                        var vm = ServiceLocator.Current.GetInstance<TopicViewModel>();
                        vm.FillWithModel(topicModel);
                        CourseTopics.Add(vm);
                    }
                }

                if (topicGroup.Key == TopicTyepEnum.Special)
                {
                    foreach (var topicModel in topicGroup)
                    {
                        var vm = ServiceLocator.Current.GetInstance<TopicViewModel>();
                        vm.FillWithModel(topicModel);

                        SpecialTopics.Add(vm);
                    }
                }
            }

            // 引发绑定 刷新
            RaisePropertyChanged(() => SpecialTopicsString);
            // The captions depend on the list counts but are not raised by the collections, so
            // both are raised here after the lists are rebuilt.
            RaisePropertyChanged(() => CourseTopicsString);
        }

        /// <summary>
        /// 课程主题 展示集合 展示用观察者
        /// </summary>
        public ObservableCollection<TopicViewModel> CourseTopics { get; set; }

        /// <summary>
        /// 专题 展示集合 展示用观察者
        /// </summary>
        public ObservableCollection<TopicViewModel> SpecialTopics { get; set; }


        /// <summary>
        /// 构造函数 初始化业务依赖 初始化集合
        /// </summary>
        /// <param name="courseCenterBusinessService"></param>
        /// <param name="metroMessageBoxService"></param>
        public CatalogViewModel(ICourseCenterBusinessService courseCenterBusinessService, IMetroMessageBoxService metroMessageBoxService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _metroMessageBoxService = metroMessageBoxService;

            CourseTopics = new ObservableCollection<TopicViewModel>();
            SpecialTopics = new ObservableCollection<TopicViewModel>();
        }

        /// <summary>
        /// 记录加载的课程模型数据
        /// </summary>
        private CourseModel SourceCourse { get; set; }

        public string CourseTopicsString
        {
            get
            {
                // With no current course the count is blank, giving 学习主题[]. A role above assistant
                // counts every topic, and any other role counts only topics with IsStudentVisible
                // set. Example: 5 topics with 3 student-visible show [5] to a teacher and [3] to a
                // student.
                return string.Format("学习主题[{0}]",
                    _courseCenterBusinessService.CurrentCourse == null
                        ? string.Empty
                        : (_courseCenterBusinessService.CurrentCourse.IsAboveAssistant
                            ? CourseTopics.Count.ToString()
                            : CourseTopics.Count(t => t.IsStudentVisible).ToString()));
            }
        }

        public string SpecialTopicsString
        {
            get
            {
                return string.Format("学习专题[{0}]",
                    _courseCenterBusinessService.CurrentCourse == null
                        ? string.Empty
                        : (_courseCenterBusinessService.CurrentCourse.IsAboveAssistant
                            ? SpecialTopics.Count.ToString()
                            : SpecialTopics.Count(t => t.IsStudentVisible).ToString()));
            }
        }

        /// <summary>
        /// Unlike FillWithModel, this raises no caption notification and leaves Model as it was.
        /// </summary>
        public void Clear()
        {
            CourseTopics.Clear();
            SpecialTopics.Clear();
        }
    }
}
