/*
 * Turns learning-panel UI requests into web-service calls against the course catalog, and tells
 * the views what to reload afterwards. Query methods hand the service's results straight back.
 * Each edit command runs as async void: it may show a dialog, awaits the web call, then either
 * awaits UpdateCatalog to rebuild the shared Catalog or raises a ShouldUpdate event with the
 * parent view model as sender. Navigation requests are only forwarded as events to whoever
 * subscribes. The current course must be set on the course-center service before the catalog is
 * loaded or a topic is created, because those calls read its id. New items get their order as the
 * sibling count plus one.
 */
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Events;
using CommonServiceLocator;
using Unity;
using PublishLogger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModel.File;
using Client.Infrastructure.ViewModel.Folder;
using Model;
using Model.WebApi;

namespace Client.CourseTabs.Learning.Service
{
    /// <summary>
    /// Coordinates every catalog edit for the learning panel. Each command asks the user first
    /// where needed, calls the web service, and only then triggers a refresh. Topic and
    /// learning-unit edits reload the whole catalog. Courseware, activity and extra-folder edits
    /// only raise an event so that the owning view reloads its own list. A command whose call fails
    /// collects and logs the error and refreshes nothing.
    /// </summary>
    public class LearningPanelBusinessService : ILearningPanelBusinessService
    {
        /// <summary>
        /// Source of every catalog read and write. Each command here that reaches the server awaits
        /// one call on it before refreshing.
        /// </summary>
        private readonly ICourseCatalogWebApiService _courseCatalogWebApiService;
        /// <summary>
        /// Owns the create and edit dialogs for learning units. NewLearingUnit and
        /// RenameLearningUnit hand their work to it and do no refresh of their own.
        /// </summary>
        private readonly ILearningUnitMessageBoxService _learningUnitMessageBoxService;
        /// <summary>
        /// Receives, through WhenFailed, every exception that a command catches.
        /// </summary>
        private readonly IExceptionCollectingService _exceptionCollectingService;
        private readonly IPresenterService _presenterService;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Read only for the current user's name, which is sent with each uploaded file.
        /// </summary>
        private readonly ILoginBusinessService _loginBusinessService;
        /// <summary>
        /// Shows the confirmation, rename and new-item dialogs. A command goes on only on an
        /// Affirmative result, or on a title that is not null, empty or whitespace.
        /// </summary>
        private readonly IMetroMessageBoxService _metroMessageBoxService;
        /// <summary>
        /// Supplies the current course, whose id scopes catalog loading and new topics.
        /// </summary>
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        /// <summary>
        /// Shared state of the panel: UpdateCatalog empties and refills it, and the new-topic
        /// commands read it to count existing topics.
        /// </summary>
        public CatalogViewModel Catalog { get; private set; }

        /// <summary>
        /// Raised with the refilled Catalog as sender, and only after a load that did not throw; a
        /// failed load raises nothing.
        /// </summary>
        public event EventHandler CatalogUpdated;
        public event EventHandler UserTrySetCurrentLearningUnitEvent;
        /// <summary>
        /// Raised with the learning unit whose coursewares changed as sender and with null
        /// EventArgs, so handlers must take what they need from the sender.
        /// </summary>
        public event EventHandler ShouldUpdateCoursewaresEvent;

        /// <summary>
        /// Sender is the courseware folder whose activities changed; EventArgs is null.
        /// </summary>
        public event EventHandler ShouldUpdateActivityListEvent;
        /// <summary>
        /// Sender is the extra folder whose contents changed. After a delete this is the parent of
        /// the removed item. EventArgs is null.
        /// </summary>
        public event EventHandler ShouldUpdateExtraFoldersEvent;

        public event EventHandler UserTrySetCurrentCoursewareFolderEvent;
        public event EventHandler UserTrySetCurrentExtraFolderEvent;

        public event EventHandler CoursewareLeft;
        public event EventHandler CoursewareEntered;
        public event EventHandler CoursewareStructUpdated;
        public event EventHandler CoursewaresUpdated;

        public event EventHandler CurrentExtraFolderUpdating;
        public event EventHandler CurrentExtraFolderUpdated;
        /// <summary>
        /// All collaborators are injected, but Catalog is taken from the service locator. Which
        /// CatalogViewModel instance this service shares with views therefore depends on how that
        /// type is registered in the container.
        /// </summary>
        public LearningPanelBusinessService(
            ICourseCatalogWebApiService courseCatalogWebApiService,
            ILearningUnitMessageBoxService learningUnitMessageBoxService,
            IExceptionCollectingService exceptionCollectingService,
            IPresenterService presenterService,
            IEventAggregator eventAggregator,
            ILoginBusinessService loginBusinessService,
            IMetroMessageBoxService metroMessageBoxService,
            ICourseCenterBusinessService courseCenterBusinessService)
        {
            _courseCatalogWebApiService = courseCatalogWebApiService;
            _learningUnitMessageBoxService = learningUnitMessageBoxService;
            _exceptionCollectingService = exceptionCollectingService;
            _presenterService = presenterService;
            _eventAggregator = eventAggregator;
            _loginBusinessService = loginBusinessService;
            _metroMessageBoxService = metroMessageBoxService;
            _courseCenterBusinessService = courseCenterBusinessService;
            Catalog = ServiceLocator.Current.GetInstance<CatalogViewModel>();
        }
        /// <summary>
        /// Central failure sink. Each command calls it and then writes its own log line tagged with
        /// the method name, so one failure reaches both the collector and the log.
        /// </summary>
        public void WhenFailed(Exception e)
        {
            _exceptionCollectingService.Collect(e);
        }

        #region catalog
        /// <summary>
        /// Rebuilds Catalog from the server for the current course. Catalog is cleared before the
        /// try, so views see an empty catalog while loading and keep seeing it if the web call
        /// fails. Failures inside the try, including a null current course, are collected and
        /// logged rather than thrown, so a command awaiting this method cannot tell success from
        /// failure.
        /// </summary>
        public async Task UpdateCatalog()
        {
            Catalog.Clear();
            try
            {
                IEnumerable<TopicModel> models =
                    await _courseCatalogWebApiService.GetCourseCatalog(_courseCenterBusinessService.CurrentCourse.Model.Id);
                // Filling happens only after the await has returned the whole topic list.
                Catalog.FillWithModel(models);
            }
            catch (Exception e)
            {
                WhenFailed(e);
                // Only the message goes to the log; the full exception object went to the
                // collector just above.
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.UpdateCatalog>__________" + e.Message.ToString());
                // Returning here keeps CatalogUpdated from firing after a failed load.
                return;
            }
            if (CatalogUpdated != null)
                CatalogUpdated(Catalog, new EventArgs());
        }
        #endregion

        /// <summary>
        /// Only forwards the request. A null unit, or no subscriber, means nothing happens, and the
        /// caller gets no sign that the request was dropped.
        /// </summary>
        public void UserTrySetCurrentLearningUnit(LearningUnitViewModel learningUnit)
        {
            if (UserTrySetCurrentLearningUnitEvent != null && learningUnit != null)
                UserTrySetCurrentLearningUnitEvent(learningUnit, new EventArgs());
        }

        /// <summary>
        /// Opening a topic opens its first learning unit, as selecting that unit does. A null topic
        /// or a topic without units is dropped silently.
        /// </summary>
        public void UserTryLoadLearningUnit(TopicViewModel topicViewModel)
        {
            if (topicViewModel != null)
                UserTrySetCurrentLearningUnit(topicViewModel.LearningUnitList.FirstOrDefault());
        }

        /// <summary>
        /// None of the three lookups below has a try block, so unlike the commands they let service
        /// failures reach the awaiting caller.
        /// </summary>
        public async Task<IEnumerable<FolderModel>> GetLearningUnitStruct(string learningUnitId)
        {
            return await _courseCatalogWebApiService.GetLearningUnitRoot(learningUnitId);
        }

        /// <summary>
        /// Activities are fetched as the structure of the courseware folder, keyed by that folder's
        /// model id.
        /// </summary>
        public async Task<IEnumerable<FolderModel>> GetActivityList(CoursewareFolderViewModel courseware)
        {
            return await _courseCatalogWebApiService.GetCoursewareStruct(courseware.Model.Id);
        }

        /// <summary>
        /// Returns the extra folder's resource as a single FolderSubItemModel, keyed by the
        /// folder's model id.
        /// </summary>
        public async Task<FolderSubItemModel> GetExtraFolderResource(ExtraFolderViewModel extraFolder)
        {
            return await _courseCatalogWebApiService.GetExtraFolderResource(extraFolder.Model.Id);
        }

        /// <summary>
        /// Same forwarding rule as UserTrySetCurrentLearningUnit: a null folder or no subscriber
        /// drops the request.
        /// </summary>
        public void UserTrySetCurrentCourseware(CoursewareFolderViewModel coursewareFolder)
        {
            if (UserTrySetCurrentCoursewareFolderEvent != null && coursewareFolder != null)
                UserTrySetCurrentCoursewareFolderEvent(coursewareFolder, new EventArgs());
        }

        /// <summary>
        /// Same forwarding rule again, for extra folders.
        /// </summary>
        public void UserTrySetCurrentExtendFolder(ExtraFolderViewModel extraFolder)
        {
            if (UserTrySetCurrentExtraFolderEvent != null && extraFolder != null)
                UserTrySetCurrentExtraFolderEvent(extraFolder, new EventArgs());
        }

        /// <summary>
        /// Raised only for a non-null folder, with the folder as sender.
        /// </summary>
        public void InvokeCoursewareStructUpdated(CoursewareFolderViewModel coursewareFolder)
        {
            if (CoursewareStructUpdated != null && coursewareFolder != null)
                CoursewareStructUpdated(coursewareFolder, new EventArgs());
        }

        /// <summary>
        /// Unlike the other raisers, this one does not check its argument, so handlers can receive
        /// a null sender.
        /// </summary>
        public void InvokeExtraFolderUpdated(ExtraFolderViewModel currentExtraFolder)
        {
            if (CurrentExtraFolderUpdated != null)
            {
                CurrentExtraFolderUpdated(currentExtraFolder, new EventArgs());
            }
        }

        #region CatalogCommand
        /// <summary>
        /// Asks for confirmation first and deletes only on Affirmative; any other result ends the
        /// command with no server call. The prompt reads the topic's title, so a null topic fails
        /// before any dialog and is collected as an error.
        /// </summary>
        public async void DeleteTopic(TopicViewModel topicViewModel)
        {
            try
            {
                MessageDialogResult messageDialogResult = await _metroMessageBoxService.DeleteConfrimationMessageBoxAsync(
                    string.Format("课堂主题/专题：{0}，您确定要这样做吗", topicViewModel.Model.Title));
                if (messageDialogResult == MessageDialogResult.Affirmative)
                {
                    // The delete is awaited before UpdateCatalog so that the reload sees the
                    // server without the topic; in the other order the topic would be shown again.
                    await _courseCatalogWebApiService.DeleteFolder(topicViewModel.Model.Id);
                    await UpdateCatalog();
                }
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.DeleteTopic>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// The dialog is seeded with the current title. A null, empty or whitespace answer ends the
        /// command, and an unchanged title is still sent to the server.
        /// </summary>
        public async void RenameTopic(TopicViewModel topicViewModel)
        {
            try
            {
                //显示输入框，操作用户输入新的文件夹名称
                string newTopicTitle =
                    await _metroMessageBoxService.ShowRenameInputMessageBoxAsync(
                        string.Format("课堂主题/专题：[{0}]", topicViewModel.Model.Title),
                        topicViewModel.Model.Title);
                if (!string.IsNullOrWhiteSpace(newTopicTitle))
                {
                    // The same PutFolder call renames topics, coursewares, activities and extra
                    // folders, each addressed only by its model id.
                    await _courseCatalogWebApiService.PutFolder(topicViewModel.Model.Id, newTopicTitle);
                    await UpdateCatalog();
                }
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.RenameTopic>__________" + e.Message.ToString());
            }
        }
        /// <summary>
        /// The parent id together with the topic id tells the service which sibling list to
        /// reorder. The catalog is then reloaded so that the new order shows.
        /// </summary>
        public async void MoveTopicUp(TopicViewModel topicViewModel)
        {
            try
            {
                await _courseCatalogWebApiService.MoveFolderUp(topicViewModel.Model.ParentId, topicViewModel.Model.Id);
                await UpdateCatalog();
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.MoveTopicUp>__________" + e.Message.ToString());
            }
        }
        /// <summary>
        /// Same as MoveTopicUp in the other direction, with the same full reload.
        /// </summary>
        public async void MoveTopicDown(TopicViewModel topicViewModel)
        {
            try
            {
                await _courseCatalogWebApiService.MoveFolderDown(topicViewModel.Model.ParentId, topicViewModel.Model.Id);
                await UpdateCatalog();
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.MoveTopicDown>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Builds an unsaved learning unit under the topic and hands it to the learning-unit
        /// dialog. This method makes no server call and no reload, and with no try block its
        /// failures do not pass through WhenFailed.
        /// </summary>
        public async void NewLearingUnit(TopicViewModel topicViewModel)
        {
            LearningUnitViewModel learningUnitVm = ServiceLocator.Current.GetInstance<LearningUnitViewModel>();
            // Defaults shown in the dialog: a fixed title, a learning time of 3600 and the topic's
            // id as parent.
            LearningUnitModel learingUnitM = new LearningUnitModel
            {
                Title = "新学习单元",
                LearningTime = 3600,
                ParentId = topicViewModel.Model.Id
            };
            learningUnitVm.FillWithModel(learingUnitM);
            // Both links to the topic are set: the model's ParentId for the server, and
            // ParentTopic for the view model.
            learningUnitVm.ParentTopic = topicViewModel;
            await _learningUnitMessageBoxService.New(learningUnitVm);
        }

        /// <summary>
        /// Sends the public flag as given, then reloads the catalog so that the topic's display
        /// follows the state stored on the server.
        /// </summary>
        public async void SetTopic(TopicViewModel topicViewModel, bool ispublic)
        {
            try
            {
                await _courseCatalogWebApiService.SetTopic(topicViewModel.Model.Id, ispublic);
                await UpdateCatalog();
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.SetTopic>__________" + e.Message.ToString());
            }
        }

        #endregion

        #region Command
        /// <summary>
        /// Only opens the learning-unit edit dialog; no server call or reload is made here.
        /// </summary>
        public async void RenameLearningUnit(LearningUnitViewModel learningUnitViewModel)
        {
            await _learningUnitMessageBoxService.Edit(learningUnitViewModel);
        }

        /// <summary>
        /// Learning units move within their topic through the same MoveFolderUp call that topics
        /// use, followed by a full reload.
        /// </summary>
        public async void MoveUpLearningUnit(LearningUnitViewModel learningUnitViewModel)
        {
            try
            {
                await _courseCatalogWebApiService.MoveFolderUp(learningUnitViewModel.Model.ParentId, learningUnitViewModel.Model.Id);
                await UpdateCatalog();
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.MoveUpLearningUnit>__________" + e.Message.ToString());
            }
        }

        public async void MoveDownLearningUnit(LearningUnitViewModel learningUnitViewModel)
        {
            try
            {
                await _courseCatalogWebApiService.MoveFolderDown(learningUnitViewModel.Model.ParentId, learningUnitViewModel.Model.Id);
                await UpdateCatalog();
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.MoveDownLearningUnit>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Same confirm-then-delete sequence as DeleteTopic. The whole catalog is reloaded because
        /// units are part of it.
        /// </summary>
        public async void DeleteLearningUnit(LearningUnitViewModel learningUnitViewModel)
        {
            try
            {
                MessageDialogResult messageDialogResult = await _metroMessageBoxService.DeleteConfrimationMessageBoxAsync(
                    string.Format("学习单元：{0}，您确定要这样做吗", learningUnitViewModel.Model.Title));
                if (messageDialogResult == MessageDialogResult.Affirmative)
                {
                    await _courseCatalogWebApiService.DeleteFolder(learningUnitViewModel.Model.Id);
                    await UpdateCatalog();
                }
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.DeleteLearningUnit>__________" + e.Message.ToString());
            }
        }
        #endregion

        #region CoursewareFolderCommand
      
        /// <summary>
        /// Courseware edits reload only the owning learning unit's list, through
        /// ShouldUpdateCoursewaresEvent, and leave the catalog as it is.
        /// </summary>
        public async void RenameCourseware(CoursewareFolderViewModel coursewareFolder)
        {
            try
            {
                //显示输入框，操作用户输入新的文件夹名称
                string newFolderTitle =
                    await _metroMessageBoxService.ShowRenameInputMessageBoxAsync(
                        string.Format("课件：[{0}]", coursewareFolder.Model.Title),
                        coursewareFolder.Model.Title);
                if (!string.IsNullOrWhiteSpace(newFolderTitle))
                {
                    await _courseCatalogWebApiService.PutFolder(coursewareFolder.Model.Id, newFolderTitle);
                    //更新文件夹列表
                    AppShouldUpdateCoursewares(coursewareFolder.ParentLearningUnit);
                }
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.RenameCourseware>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// The refresh goes to ParentLearningUnit, read from the local view model after the server
        /// call. It therefore still has a target once the folder is gone on the server.
        /// </summary>
        public async void DeleteCourseware(CoursewareFolderViewModel coursewareFolder)
        {
            try
            {
                MessageDialogResult messageDialogResult = await _metroMessageBoxService.DeleteConfrimationMessageBoxAsync(
                    string.Format("课件：{0}，您确定要这样做吗", coursewareFolder.Model.Title));
                if (messageDialogResult == MessageDialogResult.Affirmative)
                {
                    await _courseCatalogWebApiService.DeleteFolder(coursewareFolder.Model.Id);
                    //更新文件夹列表
                    AppShouldUpdateCoursewares(coursewareFolder.ParentLearningUnit);
                }
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.DeleteCourseware>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Reorders the folder within its ParentId, then asks the owning learning unit to reload
        /// its coursewares.
        /// </summary>
        public async void MoveUpCourseware(CoursewareFolderViewModel coursewareFolder)
        {
            try
            {
                await _courseCatalogWebApiService.MoveFolderUp(coursewareFolder.Model.ParentId, coursewareFolder.Model.Id);
                AppShouldUpdateCoursewares(coursewareFolder.ParentLearningUnit);
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.MoveUpCourseware>__________" + e.Message.ToString());
            }
        }

        public async void MoveDownCourseware(CoursewareFolderViewModel coursewareFolder)
        {
            try
            {
                await _courseCatalogWebApiService.MoveFolderDown(coursewareFolder.Model.ParentId, coursewareFolder.Model.Id);
                AppShouldUpdateCoursewares(coursewareFolder.ParentLearningUnit);
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.MoveDownCourseware>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Closes the given progress dialog. Because the method is async void, the caller cannot
        /// wait for the dialog to finish closing.
        /// </summary>
        private async void WhenCoursewareLoadFailed(ProgressDialogController controller)
        {
            await controller.CloseAsync();
        }
        #endregion



        #region Menu Actions
        /// <summary>
        /// The order sent is CourseTopics.Count + 1: with three course topics loaded, the new one
        /// is sent with order 4. The count comes from the local Catalog, so an empty catalog, such
        /// as after a failed load, gives order 1.
        /// </summary>
        public async void NewCourseTopic()
        {
            try
            {
                string courseInfoTitle = "主题：";
                //显示输入框，操作用户输入新的主题名称
                string newTitle =
                    await _metroMessageBoxService.ShowNewItemInputMessageBoxAsync(courseInfoTitle, "新主题");
                if (!string.IsNullOrWhiteSpace(newTitle))
                {
                    await _courseCatalogWebApiService.NewCourseTopic(_courseCenterBusinessService.CurrentCourse.Model.Id, Catalog.CourseTopics.Count+1, newTitle);
                    await UpdateCatalog();
                }
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.NewCourseTopic>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// The new special topic's order is one past the current number of special topics.
        /// </summary>
        public async void NewSpecialTopic()
        {
            try
            {
                // Mirrors NewCourseTopic but uses a separate service call and counts SpecialTopics
                // instead.
                string courseInfoTitle = "专题：";
                //显示输入框，操作用户输入新的专题名称
                string newTitle =
                    await _metroMessageBoxService.ShowNewItemInputMessageBoxAsync(courseInfoTitle, "新专题");
                if (!string.IsNullOrWhiteSpace(newTitle))
                {
                    await _courseCatalogWebApiService.NewSpecialTopic(_courseCenterBusinessService.CurrentCourse.Model.Id, Catalog.SpecialTopics.Count + 1, newTitle);
                    await UpdateCatalog();
                }
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.NewSpecialTopic>__________" + e.Message.ToString());
            }
        }
        #endregion

        #region ExtraFolderCommand

        /// <summary>
        /// A rename asks the renamed folder itself to reload, whereas a delete asks the folder's
        /// parent.
        /// </summary>
        public async void RenameExtendFolder(ExtraFolderViewModel extraFolder)
        {
            try
            {
                //显示输入框，操作用户输入新的文件夹名称
                string newFolderTitle =
                    await _metroMessageBoxService.ShowRenameInputMessageBoxAsync(
                        string.Format("扩展资源文件夹：[{0}]", extraFolder.Model.Title),
                        extraFolder.Model.Title);
                if (!string.IsNullOrWhiteSpace(newFolderTitle))
                {
                    await _courseCatalogWebApiService.PutFolder(extraFolder.Model.Id, newFolderTitle);
                    //更新文件夹列表
                    AppShouldUpdateExtraFolders(extraFolder);
                }
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.RenameExtendFolder>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// The reload goes to the removed folder's ParentExtraFolder. For a folder without a
        /// parent, the helper's Debug.Assert fails in debug builds; in release the event is raised
        /// with a null sender.
        /// </summary>
        public async void DeleteExtendFolder(ExtraFolderViewModel extraFolder)
        {
            try
            {
                MessageDialogResult messageDialogResult = await _metroMessageBoxService.DeleteConfrimationMessageBoxAsync(
                    string.Format("扩展资源文件夹：{0}，您确定要这样做吗", extraFolder.Model.Title));
                if (messageDialogResult == MessageDialogResult.Affirmative)
                {
                    await _courseCatalogWebApiService.DeleteFolder(extraFolder.Model.Id);
                    AppShouldUpdateExtraFolders(extraFolder.ParentExtraFolder);
                }
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.DeleteExtendFolder>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Uploads the file into the folder under the current user's name and reloads that folder;
        /// no confirmation is asked. A null current user fails inside the try and is collected.
        /// </summary>
        public async void AddFileToThisExtraFolder(ExtraFolderViewModel extraFolder, FileModel fileModel)
        {
            try
            {
                await _courseCatalogWebApiService.AddFileToFolder(extraFolder.Model.Id, fileModel, _loginBusinessService.CurrentUser.UserName);
                AppShouldUpdateExtraFolders(extraFolder);
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.AddFileToThisExtraFolder>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Deleting a file reloads the folder that held it, taken from the file's
        /// ParentExtraFolder.
        /// </summary>
        public async void DeleteExtraFolderFile(ExtraFolderFileViewModel extraFile)
        {
            try
            {
                MessageDialogResult messageDialogResult = await _metroMessageBoxService.DeleteConfrimationMessageBoxAsync(
                    string.Format("扩展资源：{0}，您确定要这样做吗", extraFile.Model.Name));
                if (messageDialogResult == MessageDialogResult.Affirmative)
                {
                    await _courseCatalogWebApiService.DeleteFolderFile(extraFile.Model.Id);
                    AppShouldUpdateExtraFolders(extraFile.ParentExtraFolder);
                }
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.DeleteExtraFolderFile>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// The order comes from the collection the caller passes: with two coursewares shown, the
        /// new one gets order 3. The folder is created under coursewareRoot, and the reload goes to
        /// that root's learning unit.
        /// </summary>
        public async void NewCourseware(CoursewareFolderViewModel coursewareRoot, ObservableCollection<CoursewareFolderViewModel> coursewares)
        {
            try
            {
                string courseInfoTitle = "课件";
                string newFolderTitle =
                    await _metroMessageBoxService.ShowNewItemInputMessageBoxAsync(courseInfoTitle, "新课件");
                if (!string.IsNullOrWhiteSpace(newFolderTitle))
                {
                    await _courseCatalogWebApiService.NewFolder(coursewareRoot.Model.Id, coursewares.Count + 1, newFolderTitle);
                    AppShouldUpdateCoursewares(coursewareRoot.ParentLearningUnit);
                }
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.NewCourseware>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// New activities go under the courseware folder with order activities.Count + 1. Then that
        /// folder's activity list is reloaded, not the learning unit's coursewares.
        /// </summary>
        public async void NewActivity(CoursewareFolderViewModel coursewareFolder, ObservableCollection<ActivityFolderViewModel> activities)
        {
            try
            {
                string courseInfoTitle = "活动";
                //显示输入框，操作用户输入新的文件夹名称
                string newFolderTitle =
                    await _metroMessageBoxService.ShowNewItemInputMessageBoxAsync(courseInfoTitle, "新活动");
                if (!string.IsNullOrWhiteSpace(newFolderTitle))
                {
                    await _courseCatalogWebApiService.NewFolder(coursewareFolder.Model.Id, activities.Count + 1, newFolderTitle);
                    AppShouldUpdateActivityList(coursewareFolder);
                }
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.NewActivity>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Sub folders are counted from the folder's own SubFolderList, so a folder with no sub
        /// folders gives order 1. The reload goes to the folder that received the new one.
        /// </summary>
        public async void NewExtendFolder(ExtraFolderViewModel extraFolderViewModel)
        {
            try
            {
                //扩展资源
                string courseInfoTitle = "扩展资源文件夹";
                //显示输入框，操作用户输入新的文件夹名称
                string newFolderTitle =
                    await _metroMessageBoxService.ShowNewItemInputMessageBoxAsync(courseInfoTitle, "新文件夹");
                if (!string.IsNullOrWhiteSpace(newFolderTitle))
                {
                    await _courseCatalogWebApiService.NewFolder(extraFolderViewModel.Model.Id, extraFolderViewModel.SubFolderList.Count + 1, newFolderTitle);
                    AppShouldUpdateExtraFolders(extraFolderViewModel);
                }
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.NewExtendFolder>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Activity renames and deletes reload the activity list of ParentCoursewareFolder, the
        /// level that lists activities.
        /// </summary>
        public async void RenameActivity(ActivityFolderViewModel activityFolderViewModel)
        {
            try
            {
                //显示输入框，操作用户输入新的文件夹名称
                string newFolderTitle =
                    await _metroMessageBoxService.ShowRenameInputMessageBoxAsync(
                        string.Format("学习活动：[{0}]", activityFolderViewModel.Model.Title),
                        activityFolderViewModel.Model.Title);
                if (!string.IsNullOrWhiteSpace(newFolderTitle))
                {
                    await _courseCatalogWebApiService.PutFolder(activityFolderViewModel.Model.Id, newFolderTitle);
                    //更新文件夹列表
                    AppShouldUpdateActivityList(activityFolderViewModel.ParentCoursewareFolder);
                }
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.RenameActivity>__________" + e.Message.ToString());
            }
        }

        public async void DeleteActivity(ActivityFolderViewModel activityFolderViewModel)
        {
            try
            {
                MessageDialogResult messageDialogResult = await _metroMessageBoxService.DeleteConfrimationMessageBoxAsync(
                    string.Format("学习活动：{0}，您确定要这样做吗", activityFolderViewModel.Model.Title));
                if (messageDialogResult == MessageDialogResult.Affirmative)
                {
                    await _courseCatalogWebApiService.DeleteFolder(activityFolderViewModel.Model.Id);
                    AppShouldUpdateActivityList(activityFolderViewModel.ParentCoursewareFolder);
                }
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.DeleteActivity>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Moves the activity within its ParentId, then reloads the owning courseware's activity
        /// list.
        /// </summary>
        public async void MoveUpActivity(ActivityFolderViewModel activityFolderViewModel)
        {
            try
            {
                await _courseCatalogWebApiService.MoveFolderUp(activityFolderViewModel.Model.ParentId, activityFolderViewModel.Model.Id);
                AppShouldUpdateActivityList(activityFolderViewModel.ParentCoursewareFolder);
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.MoveUpActivity>__________" + e.Message.ToString());
            }
        }

        public async void MoveDownActivity(ActivityFolderViewModel activityFolderViewModel)
        {
            try
            {
                await _courseCatalogWebApiService.MoveFolderDown(activityFolderViewModel.Model.ParentId, activityFolderViewModel.Model.Id);
                AppShouldUpdateActivityList(activityFolderViewModel.ParentCoursewareFolder);
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.MoveDownActivity>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Same upload as AddFileToThisExtraFolder, but the reload is of the courseware folder
        /// above the activity.
        /// </summary>
        public async void AddFileToThisActivity(ActivityFolderViewModel activityFolderViewModel, FileModel fileModel)
        {
            try
            {
                await _courseCatalogWebApiService.AddFileToFolder(activityFolderViewModel.Model.Id, fileModel, _loginBusinessService.CurrentUser.UserName);
                AppShouldUpdateActivityList(activityFolderViewModel.ParentCoursewareFolder);
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.AddFileToThisActivity>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// A file sits two levels below the list that shows it, so the refresh climbs from file to
        /// activity to courseware. A null link at either step throws inside the try after the
        /// server has already deleted the file.
        /// </summary>
        public async void DeleteActivityFolderFile(ActivityFileViewModel activityFileViewModel)
        {
            try
            {
                MessageDialogResult messageDialogResult = await _metroMessageBoxService.DeleteConfrimationMessageBoxAsync(
                    string.Format("学习活动资源：{0}，您确定要这样做吗", activityFileViewModel.Model.Name));
                if (messageDialogResult == MessageDialogResult.Affirmative)
                {
                    await _courseCatalogWebApiService.DeleteFolderFile(activityFileViewModel.Model.Id);
                    AppShouldUpdateActivityList(activityFileViewModel.ParentActivityFolder.ParentCoursewareFolder);
                }
            }
            catch (Exception e)
            {
                WhenFailed(e);
                LogCls.WriteLog(LogCls.LogPath, "<LearningPanelBusinessService.DeleteActivityFolderFile>__________" + e.Message.ToString());
            }
        }
        #endregion
        /// <summary>
        /// The helpers assert their argument in debug builds only. With no subscriber they do
        /// nothing, so a command can then succeed on the server with no change in any view.
        /// </summary>
        private void AppShouldUpdateCoursewares(LearningUnitViewModel parentLearningUnit)
        {
            Debug.Assert(parentLearningUnit != null);
            if (ShouldUpdateCoursewaresEvent != null)
            {
                ShouldUpdateCoursewaresEvent(parentLearningUnit, null);
            }
        }
        private void AppShouldUpdateExtraFolders(ExtraFolderViewModel extraFolder)
        {
            Debug.Assert(extraFolder != null);
            if (ShouldUpdateExtraFoldersEvent != null)
            {
                ShouldUpdateExtraFoldersEvent(extraFolder, null);
            }
        }

        /// <summary>
        /// Public, unlike the other two helpers, so code outside this class can request an activity
        /// reload under the same sender-only convention.
        /// </summary>
        public void AppShouldUpdateActivityList(CoursewareFolderViewModel coursewareFolder)
        {
            Debug.Assert(coursewareFolder != null);
            if (ShouldUpdateActivityListEvent != null)
            {
                ShouldUpdateActivityListEvent(coursewareFolder, null);
            }
        }
    }


}
