/*
 * Base view model for a file in a context menu; it holds a FileModel and drives preview and
 * download. Viewing is allowed only when the preview URL passes IsPassCheck. The file's MIME type
 * then decides whether the file is first downloaded to a local path or presented directly, and
 * ReadyToView gates handing it to the presenter service. Downloading asks for a save path,
 * downloads through the download service, then opens Explorer on the result. Both flows hide
 * ParentDialog while they work and show it again after the download or presentation step,
 * resolving services from the service locator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Infrastructure.ServiceInterface;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;
using Microsoft.Win32;
using Model;
using Model.WebApi;

namespace Client.Infrastructure.ViewModel.File
{
    using System.Diagnostics;
    using System.IO;
    using System.Windows;

    using Client.Infrastructure.Utilities;

    using PublishLogger;

    public class FileViewModel : ContextMenuOperationBase.ContextMenuItem
    {
        /// <summary>
        /// Extensions presented without a local copy: when the MIME type matches one of these,
        /// ReadyToView is true at once and OnView downloads nothing.
        /// </summary>
        public static readonly List<string> LoadToViewFormats = new List<string> { "wmv", "wma" };

        /// <summary>
        /// Extensions that OnView first downloads to a local preview file; ReadyToView is then true
        /// only if the file at PreviewPath exists.
        /// </summary>
        public static readonly List<string> DownloadToViewFormats = new List<string>
                                                                        {
                                                                            "xps",
                                                                            "doc",
                                                                            "docx",
                                                                            "ppt",
                                                                            "pptx",
                                                                            "xls",
                                                                            "xlsx",
                                                                            "pdf",
                                                                            "png",
                                                                            "jpg",
                                                                            "swf"
                                                                        };

        public static string fileInChecking = "(正在转码和发布...)";

        public static string convertFaile = "(媒体文件转码失败。)";
        public static string inCloudFaile ="(媒体文件入云失败。)";
        public static string inP2PFaile = "(媒体文件P2P发布失败。)";
        public static string fileCheckOK = "(成功)";
        /// <summary>
        /// UrlPreview value that IsPassCheck treats like an empty URL, denying viewing here and
        /// downloading in subclasses that use the check.
        /// </summary>
        public static string UrlUnPassFlag = "NoUrl";

        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        private readonly IMetroMessageBoxService _metroMessageBoxService;

        /// <summary>
        /// Set through FillWithModel. CanView, OnView, OnDownload, LoadToView and DownloadToView
        /// read it without a null check, so it must be set before they run.
        /// </summary>
        public FileModel Model { get; set; }
        
        /// <summary>
        /// Dialog hidden while OnView or OnDownload works and shown again afterward; null means no
        /// dialog is involved.
        /// </summary>
        public BaseMetroDialog ParentDialog { get; set; }

        public FileViewModel(
            ICourseCenterBusinessService courseCenterBusinessService,
            IMetroMessageBoxService metroMessageBoxService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _metroMessageBoxService = metroMessageBoxService;
        }

        public FileViewModel()
        {
        }

        public void FillWithModel(FileModel model)
        {
            Model = model;
        }

        public override bool CanView()
        {
            if (IsPassCheck())
                return true;
            else
                return false;
        }

        public override async void OnView()
        {
            base.OnView();

            // Only a visible parent dialog is hidden here, but further down it is shown again
            // whenever it is non-null.
            if (ParentDialog != null && ParentDialog.IsVisible)
            {
                await DialogManager.HideMetroDialogAsync(Application.Current.MainWindow as MahApps.Metro.Controls.MetroWindow, ParentDialog);
            }

            if (!CanView())
            {
                // Subclasses are built through the parameterless constructor, which sets no
                // message box service, so the registered one is used then.
                await (_metroMessageBoxService ?? ServiceLocator.Current.GetInstance<IMetroMessageBoxService>()).ShowTextMessage("该类型文件不支持在云课堂中预览，请下载后查看");
                return;
            }

            var downloadService = ServiceLocator.Current.GetInstance<IFileDownloadService>();

            // Formats from DownloadToViewFormats need a local copy before presenting; the
            // indeterminate progress dialog stays up until the download ends or fails.
            if (DownloadToView)
            {
                var wait = await
                           DialogManager.ShowProgressAsync(
                               Application.Current.MainWindow as MahApps.Metro.Controls.MetroWindow,
                               "正在加载……",
                               string.Format(
                                   "文件:{0},大小{1}",
                                   Model.Name,
                                   FileSizeConvertor.ReadablizeBytes(Model.SizePreview)));
                wait.SetIndeterminate();
                try
                {
                    // No target path is passed here, unlike BuildForDownloading. The downloaded
                    // file's full path becomes PreviewPath, which ReadyToView checks on disk.
                    var downloadTask = DownloaderBuilder.DefaultDownloader().BuildForPreviewing(this);
                    var destFileInfo = await downloadService.DownloadResource(downloadTask);

                    PreviewPath = destFileInfo.FullName;
                }
                catch (Exception ex)
                {
                    // A failed download is reported and logged as in OnDownload; the loading
                    // dialog is still closed and the parent dialog shown again below.
                    ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("加载时发生了错误");

                    LogCls.WriteLog(LogCls.LogPath, "Client.Infrastructure.ViewModel.File.OnView__________" + ex.Message.ToString());
                }
                await wait.CloseAsync();

            }

            // For a download format this needs the preview file to exist, so after a failed
            // download nothing is presented unless an earlier file is still at PreviewPath. Load
            // formats pass directly.
            if (ReadyToView)
            {
                ServiceLocator.Current.GetInstance<IPresenterService>().PresentFile(this);
            }

            // The presenter area is shown even when nothing was presented above.
            ServiceLocator.Current.GetInstance<ViewModelInterface.ShellViewModel>().ShowFilePresenter();

            if (ParentDialog != null)
            {
                await DialogManager.ShowMetroDialogAsync(Application.Current.MainWindow as MahApps.Metro.Controls.MetroWindow, ParentDialog);
            }
        }

        public override async void OnDownload()
        {
            if (ParentDialog != null)
            {
                await DialogManager.HideMetroDialogAsync(Application.Current.MainWindow as MahApps.Metro.Controls.MetroWindow, ParentDialog);
            }
            base.OnDownload();

            var dialog = new SaveFileDialog();

            // The suggested name has each invalid file name character replaced by '_'. For example,
            // a name holding '|' becomes one holding '_' in its place.
            dialog.FileName = Path.GetInvalidFileNameChars().Aggregate(Model.Name, (current, c) => current.Replace(c, '_'));

            var dialogResult = dialog.ShowDialog();
            // ShowDialog returns a nullable bool; null or false means the save dialog was
            // cancelled, and no download starts.
            if (!dialogResult.GetValueOrDefault() || dialogResult == null)
            {
                return;
            }

            var wait = await
                DialogManager.ShowProgressAsync(
                    Application.Current.MainWindow as MahApps.Metro.Controls.MetroWindow,
                    "正在下载……",
                    string.Format("文件:{0},大小{1}", Model.Name, FileSizeConvertor.ReadablizeBytes(Model.SizePreview)));

            try
            {
                var downloadService = ServiceLocator.Current.GetInstance<IFileDownloadService>();
                // The chosen save path is the download target, and the returned FileInfo is what
                // Explorer is pointed at.
                var downloadTask = DownloaderBuilder.DefaultDownloader().BuildForDownloading(this, dialog.FileName);
                var destFileInfo = await downloadService.DownloadResource(downloadTask);

                // The progress dialog is closed before Explorer starts, so the catch block checks
                // IsOpen to avoid closing it twice.
                await wait.CloseAsync();
                var fileToOpen = new FileInfo(destFileInfo.FullName);
                 // Explorer is started with the /select switch, which opens the saved file's
                 // folder with the file highlighted; the path is quoted so that spaces in it
                 // survive.
                 Process onlyOneIexplore=new Process();
                 onlyOneIexplore.StartInfo = new ProcessStartInfo();
                 onlyOneIexplore.StartInfo.FileName = "explorer.exe";

                //如果需要选中文件，则使用下列方法打开explorer.exe
                 onlyOneIexplore.StartInfo.Arguments = "/select,\"" + fileToOpen.FullName + "\"";
                 onlyOneIexplore.Start();
            }
            catch (Exception ex)
            {
                // Any failure, in the download or in starting explorer, is reported and logged
                // instead of thrown. The progress dialog is closed if the download left it open,
                // and the parent dialog below is still shown again.
                if (wait.IsOpen)
                {
                    await wait.CloseAsync();
                }
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("下载时发生了错误");

                LogCls.WriteLog(LogCls.LogPath, "Client.Infrastructure.ViewModel.File.OnDownload__________" + ex.Message.ToString());
            }

            if (ParentDialog != null)
            {
                await DialogManager.ShowMetroDialogAsync(Application.Current.MainWindow as MahApps.Metro.Controls.MetroWindow, ParentDialog);
            }
        }

        public override string ContextMenuTitle
        {
            get
            {
                // Unlike the other members, the title is null-safe and falls back to the bare
                // label prefix.
                if (Model != null)
                {
                    return "文件：" + Model.Name;
                }
                
                return "文件：";
            }
        }

        public override bool CanDownload()
        {
            // The base rule allows every download; subclasses narrow it, for example by
            // IsPassCheck or by course role.
            return true;
        }

        public bool LoadToView
        {
            get 
            {
                // Matching compares MIME types, not file names: each listed extension is looked up
                // in FileTypeDict.ExtMimeDict and compared to TypePreview. Example: a TypePreview
                // equal to the entry for "wmv" makes this true.
                return LoadToViewFormats.Exists(s => FileTypeDict.ExtMimeDict[s] == Model.TypePreview);
            } 
        }

        public bool DownloadToView
        {
            get
            {
                return DownloadToViewFormats.Exists(s => FileTypeDict.ExtMimeDict[s] == Model.TypePreview);
            }
        }
        public bool ReadyToView
        {
            get
            {
                // Example: a pdf type with PreviewPath unset, or pointing at a missing file, gives
                // false; a wma type gives true without any file.
                if (DownloadToView)
                    return File.Exists(PreviewPath);
                if (LoadToView)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Set by OnView after a preview download; it stays null until the first successful one.
        /// </summary>
        public string PreviewPath { get; set; }
       
        /*当返回的云课堂文件url地址中包含如下标志，说明该文件不能转码，
        * 或者转码后无法入云或上P2P时，js返回的url中带有此标志.
        * 需要检查该文件的预览地址是否是该'通知','学习'，'云盘'文件的预览地址.
        */
        public bool IsPassCheck()
        {
            // Both the marker value and a null or empty URL fail the check; any other string
            // passes, including one that is not a valid URL.
            if (Model.UrlPreview == UrlUnPassFlag || string.IsNullOrEmpty(Model.UrlPreview) )
                return false;
            else
                return true;
        }
    }
}
