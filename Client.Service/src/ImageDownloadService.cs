/*
 * Fetches an image by url through a local cache. A url the file repository already knows returns
 * its recorded file; otherwise a worker task streams the download into a ".tp" file and renames it
 * to a fresh path from the directory service. The url-to-path pair is then added to the
 * repository's records, which this class never writes to disk.
 */
#region

using System;
using System.IO;
using System.Windows;
using Client.Infrastructure.MoocFileServiceReference;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModelInterface;
using System.Threading.Tasks;
using Client.Infrastructure.Configurations;
using PublishLogger;

#endregion

namespace Client.Service
{
    // ImageDownloadService
   
    public class ImageDownloadService : IImageDownloadService
    {
        private readonly IDirectoryConstantService _directoryConstantService;
        private readonly IFileRepositoryService _fileRepositoryService;

        public ImageDownloadService(IDirectoryConstantService directoryConstantService, IFileRepositoryService fileRepositoryService)
        {
            _directoryConstantService = directoryConstantService;
            _fileRepositoryService = fileRepositoryService;
        }  
        /// <summary>
        /// Returns the cached image when the url is known; otherwise downloads to a new GUID path
        /// in the cache.
        /// </summary>
        public async Task<FileInfo> DownloadImage(string imageUrl)
        {
            var url = imageUrl;
            // The url is used unchanged as the cache key; no extension is appended.
            var fileState = _fileRepositoryService.CheckFileExist(url);
            if (fileState.Exsited)
            {
                return fileState.FileInfo;
            }
            // The path has no extension: the cache folder plus a new GUID.
            var desitination = _directoryConstantService.GenerateNewFilePath();
            try
            {
                await Task.Factory.StartNew(() =>
                {

                    // Downloads to a ".tp" file and renames it only after the streams close.
                    var destinationFileInfo = new FileInfo(desitination + ".tp");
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
                                // A short read shrinks later requests: after a 100-byte read, each
                                // next read asks for at most 100 bytes.
                                bytesRead = downloadStream.Read(buffer, 0, bytesRead);
                            }
                        }
                    }
                    File.Move(destinationFileInfo.FullName, desitination);
                });
                // An exception inside the task surfaces at the await and skips this line, so only
                // a completed download is recorded.
                _fileRepositoryService.EnqueueNewRecord(url,desitination);
            }
            catch (Exception ex)
            {
                // Failures are only logged; no record is added and the unfinished destination
                // path is returned.
                LogCls.WriteLog(LogCls.LogPath,@"<ImageDownloadService.DownloadImage>__________"+ex.Message.ToString());
            }

            return new FileInfo(desitination);
        }

   
        
       
    }
}
