using System;
using System.Threading.Tasks;
using Client.Infrastructure.ServiceInterface;
using PublishLogger;

namespace Client.Presenter
{
    /// <summary>
    /// Named IFinalizer singleton; saves the file cache records when the client exits.
    /// </summary>
    public class CatchedFileRecorder : IFinalizer
    {
        private readonly IFileRepositoryService _fileRepositoryService;

        public CatchedFileRecorder(IFileRepositoryService fileRepositoryService)
        {
            _fileRepositoryService = fileRepositoryService;
        }

        /// <summary>
        /// Runs on a worker thread; a failure is logged, so the finalizers after this one still run.
        /// </summary>
        public Task TaskToFinalize()
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    _fileRepositoryService.SaveFileRecordXml();
                }
                catch (Exception ex)
                {
                    LogCls.WriteLog(LogCls.LogPath, "<CatchedFileRecorder.TaskToFinalize>__________" + ex.Message.ToString());
                }
            });
        }
    }
}
