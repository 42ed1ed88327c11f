/*
 * Downloads a file from the file service to a chosen destination, using the file repository as a
 * cache. DownloadResource builds the cache key by appending the file's extension to the url, and
 * it returns a cached copy at once for client previews. Otherwise it streams the file on a worker
 * task into a temporary '.tp' file and then moves that file into place. State and Progress change
 * along the way so callers can poll them. A failure ends in an IOException, and a success records
 * the url-to-destination pair in the repository.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Client.Infrastructure;
using Client.Infrastructure.MoocFileServiceReference;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.Utilities;
using Client.Infrastructure.ViewModelInterface;
using DotNetOpenAuth.OAuth2;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using PublishLogger;

namespace Client.Service
{
    public class FileDownloadService : NotificationObject, IFileDownloadService
    {
        private readonly IFileRepositoryService _fileRepositoryService;

        public FileDownloadService(IFileRepositoryService fileRepositoryService)
        {
            _fileRepositoryService = fileRepositoryService;
        }

        /// <summary>
        /// Fraction of TotalSize written so far, updated inside the copy loop; it raises no change
        /// notice.
        /// </summary>
        public double Progress { get; set; }

        public DownloadState State { get; set; }

        public async Task<FileInfo> DownloadResource(DownloadTaskModel downloadTaskModel)
        {
            // Reset at the start of each call because one instance serves repeated downloads.
            State = DownloadState.Ready;
            Progress = 0;
            var url = downloadTaskModel.DownloadUrl;
            var extension = "";

            try
            {
                // For previews, a preview type mentioning xps forces '.xps'; otherwise the
                // extension comes from the title, e.g. 'Notes.PDF' gives '.pdf'.
                if (downloadTaskModel.Mode == DownloadMode.ForClientPreview)
                {
                    if (downloadTaskModel.File.Model.TypePreview.Contains(@"xps"))
                    {
                        extension = ".xps";
                    }
                    else
                    {
                        extension = new FileInfo(downloadTaskModel.File.ContextMenuTitle).Extension.ToLower();
                    }
                }
                else
                {
                    extension = new FileInfo(downloadTaskModel.File.ContextMenuTitle).Extension.ToLower();
                }

                // The extension is appended only if the url does not already contain it, e.g.
                // '.../abc' with '.pdf' becomes '.../abc.pdf', while '.../abc.pdf' stays as is.
                if (!url.Contains(extension))
                {
                    url = url + extension;
                }
            }
            catch (Exception e)
            {
                // Errors while working out the extension are only logged; the download goes on
                // with the url as it stands.
                LogCls.WriteLog(LogCls.LogPath,@"<FileDownloadService.DownloadResource>__________" + e.Message.ToString());
            }


            // The cache is looked up and recorded under the url with the extension appended; a copy
            // is always downloaded to the destination the user chose.
            var fileState = _fileRepositoryService.CheckFileExist(url);
            if (fileState.Exsited && downloadTaskModel.Mode == DownloadMode.ForClientPreview)
            {
                return fileState.FileInfo;
            }

            try
            {
                await Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // Writing to a '.tp' sibling first means the destination name appears only
                        // once the copy has completed.
                        var destinationFileInfo = new FileInfo(downloadTaskModel.Destination + ".tp");
                        State = DownloadState.Downloading;
                        using (var client = new MoocFileServiceClient())
                        using (var downloadStream = client.Download(url))
                        {
                            using (var fileStream = new FileStream(destinationFileInfo.FullName, FileMode.Create))
                            {


                                var buffer = new byte[4096];
                                var bytesRead = downloadStream.Read(buffer, 0, 4096);

                                while (bytesRead > 0)
                                {
                                    fileStream.Write(buffer, 0, bytesRead);
                                    bytesRead = downloadStream.Read(buffer, 0, bytesRead);
                                    // The bytes written so far over the size the job expects.
                                    Progress = (double) fileStream.Position/(double) downloadTaskModel.TotalSize;
                                }
                            }

                        }
                        // File.Move throws if the destination already exists; the catch below then
                        // marks the download Failed.
                        File.Move(destinationFileInfo.FullName, downloadTaskModel.Destination);

                    }
                    catch (Exception e)
                    {
                        // Errors inside the worker are logged and set State to Failed; the method
                        // then throws below and records nothing.
                        LogCls.WriteLog(LogCls.LogPath,@"<FileDownloadService.DownloadResource>__________" + e.Message.ToString());
                        State = DownloadState.Failed;
                    }
                });
            }
            catch (Exception ex)
            {
                // Reached only if awaiting the task itself throws, since the worker catches its
                // own errors.
                State = DownloadState.Failed;
            }


            // A failed download throws, so the caller reports it; only a download that did not
            // fail adds the record and sets State to Downloaded.
            if (State == DownloadState.Failed)
            {
                throw new IOException("<FileDownloadService.DownloadResource> failed: " + url);
            }
            // Adds the pair or overwrites an older path for the same url; this changes the
            // repository only in memory, and writing it to disk is a separate call.
            _fileRepositoryService.EnqueueNewRecord(url, downloadTaskModel.Destination);
            State = DownloadState.Downloaded;
            return new FileInfo(downloadTaskModel.Destination);
        }
    }
}
