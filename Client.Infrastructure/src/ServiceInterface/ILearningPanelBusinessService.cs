using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModel.File;
using Client.Infrastructure.ViewModel.Folder;
using Model.WebApi;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 学习页签：课堂目录、学习单元、课件、活动和扩展资源的操作
    /// </summary>
    public interface ILearningPanelBusinessService
    {
        CatalogViewModel Catalog { get; }

        event EventHandler CatalogUpdated;
        event EventHandler CurrentExtraFolderUpdated;
        event EventHandler ShouldUpdateActivityListEvent;
        event EventHandler ShouldUpdateCoursewaresEvent;
        event EventHandler ShouldUpdateExtraFoldersEvent;
        event EventHandler UserTrySetCurrentLearningUnitEvent;
        event EventHandler UserTrySetCurrentCoursewareFolderEvent;
        event EventHandler UserTrySetCurrentExtraFolderEvent;

        Task UpdateCatalog();
        void WhenFailed(Exception e);
        Task<IEnumerable<FolderModel>> GetLearningUnitStruct(string learningUnitId);
        Task<IEnumerable<FolderModel>> GetActivityList(CoursewareFolderViewModel courseware);
        Task<FolderSubItemModel> GetExtraFolderResource(ExtraFolderViewModel extraFolder);
        void InvokeCoursewareStructUpdated(CoursewareFolderViewModel coursewareFolder);
        void InvokeExtraFolderUpdated(ExtraFolderViewModel currentExtraFolder);

        void UserTryLoadLearningUnit(TopicViewModel topicViewModel);
        void UserTrySetCurrentLearningUnit(LearningUnitViewModel learningUnit);
        void UserTrySetCurrentCourseware(CoursewareFolderViewModel coursewareFolder);
        void UserTrySetCurrentExtendFolder(ExtraFolderViewModel extraFolder);

        void NewCourseTopic();
        void NewSpecialTopic();
        void DeleteTopic(TopicViewModel topicViewModel);
        void RenameTopic(TopicViewModel topicViewModel);
        void MoveTopicUp(TopicViewModel topicViewModel);
        void MoveTopicDown(TopicViewModel topicViewModel);
        void NewLearingUnit(TopicViewModel topicViewModel);
        void SetTopic(TopicViewModel topicViewModel, bool ispublic);

        void DeleteLearningUnit(LearningUnitViewModel learningUnitViewModel);
        void RenameLearningUnit(LearningUnitViewModel learningUnitViewModel);
        void MoveUpLearningUnit(LearningUnitViewModel learningUnitViewModel);
        void MoveDownLearningUnit(LearningUnitViewModel learningUnitViewModel);

        void NewCourseware(CoursewareFolderViewModel coursewareRoot, ObservableCollection<CoursewareFolderViewModel> coursewares);
        void DeleteCourseware(CoursewareFolderViewModel coursewareFolder);
        void RenameCourseware(CoursewareFolderViewModel coursewareFolder);
        void MoveUpCourseware(CoursewareFolderViewModel coursewareFolder);
        void MoveDownCourseware(CoursewareFolderViewModel coursewareFolder);

        void NewActivity(CoursewareFolderViewModel coursewareFolder, ObservableCollection<ActivityFolderViewModel> activities);
        void DeleteActivity(ActivityFolderViewModel activityFolderViewModel);
        void RenameActivity(ActivityFolderViewModel activityFolderViewModel);
        void MoveUpActivity(ActivityFolderViewModel activityFolderViewModel);
        void MoveDownActivity(ActivityFolderViewModel activityFolderViewModel);
        void AddFileToThisActivity(ActivityFolderViewModel activityFolderViewModel, FileModel fileModel);
        void DeleteActivityFolderFile(ActivityFileViewModel activityFileViewModel);

        void NewExtendFolder(ExtraFolderViewModel extraFolderViewModel);
        void DeleteExtendFolder(ExtraFolderViewModel extraFolder);
        void RenameExtendFolder(ExtraFolderViewModel extraFolder);
        void AddFileToThisExtraFolder(ExtraFolderViewModel extraFolder, FileModel fileModel);
        void DeleteExtraFolderFile(ExtraFolderFileViewModel extraFile);
    }
}
