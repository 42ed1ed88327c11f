/*
 * Builds a DownloadTaskModel either for previewing a file or for saving a copy, after checking
 * that the file allows that use. Each builder owns one model instance, so a second Build call on
 * the same builder overwrites and returns that same object. DefaultDownloader just returns a fresh
 * builder.
 */
using System;
using System.IO;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel.File;
using CommonServiceLocator;
using PublishLogger;

namespace Client.Infrastructure
{
    public class DownloaderBuilder
    {
        private readonly DownloadTaskModel _downloadTaskModel;

        public static DownloaderBuilder DefaultDownloader()
        {
            return new DownloaderBuilder();
        }

        public DownloaderBuilder()
        {
            _downloadTaskModel = new DownloadTaskModel();
        }

        public DownloadTaskModel BuildForPreviewing(FileViewModel file)
        {
            if (!file.DownloadToView)
            {
                throw new Exception("Jordan: File can not DownloadToView Passed To DownloadTaskModel");
            }
            _downloadTaskModel.Mode = DownloadMode.ForClientPreview;
            _downloadTaskModel.File = file;
            // Preview files go to a new path handed out by the directory service, not to a path
            // chosen by the caller.
            _downloadTaskModel.Destination = ServiceLocator.Current.GetInstance<IDirectoryConstantService>().GenerateNewFilePath();
            return _downloadTaskModel;
        }

        public DownloadTaskModel BuildForDownloading(FileViewModel file, string filePath)
        {
            if (!file.CanDownload())
            {
                throw new Exception("Jordan: File can not Download Passed To DownloadTaskModel");
            }
            var fileInfo = new FileInfo(filePath);

            if (fileInfo.Exists)
            {
                try
                {
                    fileInfo.Delete();
                }
                catch(IOException)
                {
                    // When an existing target cannot be deleted, the copy goes beside it under a
                    // time-prefixed name, e.g. report.pdf at 14:05:09 becomes 140509report.pdf;
                    // exceptions other than IOException propagate.
                    fileInfo = new FileInfo(Path.Combine(fileInfo.DirectoryName, DateTime.Now.ToString("HHmmss") + fileInfo.Name));
                    LogCls.WriteLog(LogCls.LogPath, "Client.Infrastructure.DownloaderBuilder.BuildForDownloading__________");
                }
            }
            _downloadTaskModel.Destination = fileInfo.FullName;
            _downloadTaskModel.Mode = DownloadMode.ForACopy;
            _downloadTaskModel.File = file;
            return _downloadTaskModel;
        }
    }
}
