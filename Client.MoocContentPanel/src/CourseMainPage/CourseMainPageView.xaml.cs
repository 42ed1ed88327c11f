/*
 * Lets a user drop a course from elsewhere in the client onto this page's course title and clone
 * that course's learning topics and subjects into the course currently shown. The drop handler
 * reads the dragged JSON container, checks that it holds a course, and passes the source course
 * and the view model's current course to Clone. Clone asks for confirmation twice and shows a
 * progress dialog while the web API clones the course. It then reports the counts returned and
 * refreshes the learning catalog, or hands off to FailedShow. The progress dialog controller is a
 * field, so FailedShow can close the dialog that Clone opened.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.Regions;
using Client.CourseCenter;
using Client.CourseCenter.Interface;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Model.WebApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Client.MoocContentPanel.CourseMainPage
{
    public partial class CourseMainPageView:UserControl
    {
        /// <summary>
        /// Injected services, kept for the drop and clone flow; the region manager is used only in
        /// the constructor and is not stored.
        /// </summary>
        private readonly ICourseCenterWebApiService _courseCenterWebApiService;
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly IExceptionCollectingService _exceptionCollectingService;
        private readonly IMetroMessageBoxService _metroMessageBoxService;

        private readonly ILearningPanelBusinessService _learningPanelBusinessService;

        /// <summary>
        /// Set just before each clone request and read by FailedShow; it holds the most recent
        /// progress dialog.
        /// </summary>
        private MahApps.Metro.Controls.Dialogs.ProgressDialogController _dialogController;
        public CourseMainPageView(IRegionManager regionManager,
                                  ICourseCenterWebApiService courseCenterWebApiService,
                                  ICourseCenterBusinessService courseCenterBusinessService,
                                  IExceptionCollectingService exceptionCollectingService,
                                  IMetroMessageBoxService metroMessageBoxService,
                                  ILearningPanelBusinessService learningPanelBusinessService,
                                  CourseMainPageViewModel courseMainPageViewModel)
        {
            InitializeComponent();
            // The drop handler later casts DataContext back to CourseMainPageViewModel to find the
            // target course, so it must stay that type.
            DataContext = courseMainPageViewModel;

            this._courseCenterWebApiService = courseCenterWebApiService;
            _courseCenterBusinessService = courseCenterBusinessService;
            this._exceptionCollectingService = exceptionCollectingService;
            _metroMessageBoxService = metroMessageBoxService;
            _learningPanelBusinessService = learningPanelBusinessService;

            // Runs after InitializeComponent because TabContentRegion is only created there; Prism
            // can then navigate tab content into this region by name.
            RegionManager.SetRegionName(TabContentRegion, RegionNames.CourseMainPageTabContentRegion);
        }

        private async void CourseTitle_OnDrop(object sender, DragEventArgs e)
        {
            CourseModel sourcecourse = null;
            DragDropContainer dragDropContainer = null;
            // Marks the last step reached, for the log. "002" means the text could not be read or
            // type-checked as a container, and "003" means the container's data could not become a
            // CourseModel.
            string debug = "001";
            try
            {
                debug = "002";
                // The cloud-disk client drags the container as JSON text (DragDropContainer.ToText).
                // GetData returns null when the drop carries no text, and text that is no container
                // cannot be read: both throw here, and the catch below reports a foreign or unknown
                // drag.
                dragDropContainer = JsonConvert.DeserializeObject<DragDropContainer>(e.Data.GetData(DataFormats.UnicodeText) as string);
                // Any other dragged data type is ignored silently, with no message.
                if (dragDropContainer.DragDropDataType != DragDropType.CloudDiskeCourse)
                {                    //非法的拖拽对象，直接返回。
                    // sourcecourse stays null, so no clone is attempted.
                    return;
                }
                debug = "003";
                // Read back from text, Data is a JObject holding the course model.
                sourcecourse = ((JObject)dragDropContainer.Data).ToObject<CourseModel>();
            }
            catch (Exception ex)
            {
                // After a failure sourcecourse is still null, so the handler only shows the hint,
                // logs the step and ends.
                await _metroMessageBoxService.ShowHint("获取资源出错，拏取到的资源对象不是CourseViewMode，可能是来自本软件窗口以外或未知格式的拖拽。");
                PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<CourseMainPageView.CourseTitle_OnDrop>__________debug=" + debug + ";" + ex.Message.ToString());
            }
            if (sourcecourse != null)
            {
                // The target is the course this page currently shows, taken from the view model at
                // drop time.
                await this.Clone(sourcecourse, (DataContext as CourseMainPageViewModel).CurrentCourse.Model);
            }
        }

        private async Task Clone(CourseModel sourcecourse, CourseModel targetcourse)
        {
            // Courses are compared by Id, so the same course dropped onto itself is refused before
            // any dialog opens.
            if (sourcecourse.Id == targetcourse.Id)
            {
                await _metroMessageBoxService.ShowHint("不能把课堂克隆到同一课堂");
                return;
            }
            // In the format string, placeholders 0 and 2 are the source title and term code, and 1
            // and 3 are the target's.
            MessageDialogResult messageDialogResult =
                await
                    DialogManager.ShowMessageAsync((MetroWindow)Application.Current.MainWindow, "警告",
                        string.Format("课堂克隆：\r\n请确认源课堂与目标课堂信息：\r\n    源课堂：{0},{2}\r\n    目标课堂[当前课堂]：{1},{3}\r\n请注意，在确定进行此操作之前，请细读以下说明：\r\n    （1）这个操作只会把源课堂的课堂学习中的课堂主题与课堂专题及其子结构克隆到当前课堂，不会克隆通知、作业、大纲、教学团队、教学日历、成员列表等其他内容。\r\n    （2）这个操作不会影响当前课堂课堂学习中已有的课堂主题与课堂专题结构，即如果当前课堂课堂学习中已有课堂主题与课堂专题结构，这个操作会把源课堂的课堂结构追加到当前课堂相应结构的后面。\r\n    （3）根据源课堂与当前课堂的课堂结构的复杂度，这个操作可能花费几秒至十几秒的时间，期间请耐心等待，成功后会给予提示。\r\n    （4）克隆是一种复制行为，即克隆后对当前课堂课堂主题与课堂专题结构的编辑不会影响到源课堂，对源课堂课堂主题与课堂专题结构的编辑不会影响到当前课堂。    \r\n点击[确定]继续这个操作。",
                            sourcecourse.Title,
                            targetcourse.Title,
                            sourcecourse.TermCode,
                            targetcourse.TermCode),
                        MessageDialogStyle.AffirmativeAndNegative, null);
            // Any result other than Affirmative, such as Negative, cancels with no further
            // message.
            if (messageDialogResult != MessageDialogResult.Affirmative)
            {
                return;
            }
            // A second, separate confirmation, shown only after the first was accepted; it
            // stresses that the clone cannot be undone.
            messageDialogResult =
                await
                    DialogManager.ShowMessageAsync((MetroWindow)Application.Current.MainWindow, "再次警告",
                        string.Format("课堂克隆：\r\n请注意这个操作不可撤销，如果对于这个操作有问题，请先在群里咨询。\r\n请再次确认源课堂与目标课堂信息：\r\n    源课堂：{0},{2}\r\n    目标课堂[当前课堂]：{1},{3}\r\n点[确定]开始克隆。",
                            sourcecourse.Title,
                            targetcourse.Title,
                            sourcecourse.TermCode,
                            targetcourse.TermCode),
                        MessageDialogStyle.AffirmativeAndNegative, null);
            if (messageDialogResult != MessageDialogResult.Affirmative)
            {
                return;
            }
            // Assigned before the try, so the field is never null when the catch calls FailedShow.
            this._dialogController = await DialogManager.ShowProgressAsync((MetroWindow)Application.Current.MainWindow,
                "Please wait...", "正在克隆……，请等待！");
            try
            {
                CloneResult clonereult = await _courseCenterWebApiService.CloneCourse(sourcecourse.Id,
                    targetcourse.Id);
                // Closed before the success hint and the catalog refresh; if either of those
                // throws, the dialog is already closed, which is why FailedShow checks IsOpen.
                await _dialogController.CloseAsync();
                await _metroMessageBoxService.ShowHint(string.Format("课堂{0}中的{1}个主题和{2}个专题已经成功导入至当前课堂",
                    sourcecourse.Title, clonereult.ChapterCount, clonereult.SpecialCount));
                // Reloads the catalog so the appended topics and subjects appear in the current
                // course.
                await _learningPanelBusinessService.UpdateCatalog();
            }
            catch (Exception ex)
            {
                // FailedShow is async void and is not awaited, so Clone logs and returns while the
                // warning and the refresh are still running.
                this.FailedShow(sourcecourse);
                PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<CourseMainPageView.Clone>__________" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Closes the progress dialog unless the clone already closed it, warns that the clone may
        /// have failed, and still refreshes the catalog, since the server may have applied part or
        /// all of the clone. Any error here
        /// is collected and logged instead of being thrown, because an async void method cannot
        /// pass it to a caller.
        /// </summary>
        private async void FailedShow(CourseModel sourcecourse)
        {
            try
            {
                // False when the failure came after the close at the success path, so the dialog
                // is not closed twice.
                if (_dialogController.IsOpen)
                {
                    await _dialogController.CloseAsync();
                }
                await _metroMessageBoxService.ShowHint(string.Format("课堂{0}克隆至当前课堂的操作可能失败了",
                    sourcecourse.Title));
                //更新课堂目录
                await _learningPanelBusinessService.UpdateCatalog();
            }
            catch (Exception ex)
            {
                // Collected and also written to the publish log.
                this._exceptionCollectingService.Collect(ex);
                PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<CourseMainPageView.FailedShow>__________" + ex.Message.ToString());
            }
        }
    }
}
