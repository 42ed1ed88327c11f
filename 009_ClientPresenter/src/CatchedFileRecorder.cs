using Client.Infrastructure.ServiceInterface;

namespace Client.Presenter
{
    /// <summary>
    /// Named IFinalizer singleton; keeps the file repository service it receives.
    /// </summary>
    public class CatchedFileRecorder : IFinalizer
    {
        private readonly IFileRepositoryService _fileRepositoryService;

        public CatchedFileRecorder(IFileRepositoryService fileRepositoryService)
        {
            _fileRepositoryService = fileRepositoryService;
        }
    }
}
