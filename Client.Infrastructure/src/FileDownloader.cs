/*
 * Downloads images through the file service into a local cache folder and reports the cached path
 * through a callback. DownloadImage first asks the repository service whether the URL is already
 * cached. If not, a background task streams the data into a temporary .tp file, renames it,
 * records the URL-to-path pair, and posts the success callback to the TaskUtility.Uits scheduler.
 * The other members hold constructor settings and a static cancellation source shared by all
 * instances.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Client.Infrastructure.MoocFileServiceReference;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.Utilities;
using Client.Infrastructure.ViewModel.File;
using CommonServiceLocator;
using PublishLogger;

namespace Client.Infrastructure
{

  public class FileDownloader
  {
    #region Properties

    /// <summary>
    /// Cancellation token source
    /// </summary>
    public static CancellationTokenSource CancellationTs;

    /// <summary>
    /// Property
    /// </summary>
    public FileViewModel FileToBeDownloaded { get; set; }

    /// <summary>
    /// True if client previewing
    /// </summary>
    public bool IsPreview { get; private set; }

    /// <summary>
    /// FilePath of Download
    /// </summary>
    public string FilePath { get; private set; }

    #endregion

    #region Ctor

    /// <summary>
    /// Ctor
    /// </summary>
    public FileDownloader()
    {

    }

    /// <summary>
    /// Ctor
    /// </summary>
    public FileDownloader(FileViewModel fileViewModel, bool isPreview,string filePath)
      : this()
    {
      FileToBeDownloaded = fileViewModel;
      IsPreview = isPreview;
      FilePath = filePath;
    }

    #endregion

    #region Method

    /// <summary>
    /// Serves an image from the cache when present; otherwise downloads it on a background task and
    /// then calls back, or calls the failure delegate when the download or the write throws.
    /// </summary>
    public void DownloadImage(string imageUrl, object downloadProcessReportDelegate,
      ImageDownloadedDelegate imageDownloadedDelegate,
      ImageDownloadFailedDelegate imageFailedDelegate,string filePath)
    {
      var url = imageUrl;
      FileState fileState = ServiceLocator.Current.GetInstance<IFileRepositoryService>().CheckFileExist(url);

      // A cache hit calls back synchronously on the caller's thread, unlike a download, which
      // calls back through the Uits scheduler.
      if (fileState.Exsited)
      {
        if (imageDownloadedDelegate != null)
        {
          imageDownloadedDelegate(fileState.FileInfo.FullName);
        }
        return;
      }

      Task.Factory.StartNew(() =>
      {
        using (var client = new MoocFileServiceClient())
        using (Stream input = client.Download(url))
        {
          // The name is a new GUID, so repeated downloads of one URL never collide. The .tp suffix
          // keeps a half-written file off the final name.
          var localFileInfo = new FileInfo(ServiceLocator.Current.GetInstance<IFileRepositoryService>().FileCatcheFolderPath + Guid.NewGuid());

          var temFileInfo = new FileInfo(localFileInfo.FullName + ".tp");

          using (FileStream fileStream = new FileStream(temFileInfo.FullName, FileMode.Create))
          {
            var bytes = new byte[4096];

            if (input == null)
            {
              return;
            }

            int length = input.Read(bytes, 0, 4096);
            while (length > 0)
            {
              fileStream.Write(bytes, 0, length);
              length = input.Read(bytes, 0, length);
            }
          }

          // The rename happens after the file stream is closed, so the path recorded next names a
          // fully written file.
          File.Move(temFileInfo.FullName, localFileInfo.FullName);

          ServiceLocator.Current.GetInstance<IFileRepositoryService>().EnqueueNewRecord(url, localFileInfo.FullName);

          if (imageDownloadedDelegate != null)
          {
            Task.Factory.StartNew(() => imageDownloadedDelegate(localFileInfo.FullName), CancellationToken.None, TaskCreationOptions.None, TaskUtility.Uits);
          }
        }

       
      }).ContinueWith(t =>
      {
        // Runs on the Uits scheduler only when the download task faulted. A null stream returns
        // early and counts as success, so neither delegate is called then.
        if (imageFailedDelegate != null)
        {
          imageFailedDelegate();
        }
      }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskUtility.Uits);
    }


    /// <summary>
    /// Cancel
    /// </summary>
    public void Cancel()
    {
      CancellationTs.Cancel();
    }

    #endregion

  }
}
