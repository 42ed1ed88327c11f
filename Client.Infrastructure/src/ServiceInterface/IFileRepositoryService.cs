using Client.Infrastructure.Utilities;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 已下载文件的本地缓存记录
    /// </summary>
    public interface IFileRepositoryService
    {
        string FileCatcheFolderPath { get; }
        FileState CheckFileExist(string url);
        void EnqueueNewRecord(string url, string path);
        void SaveFileRecordXml();
    }
}
