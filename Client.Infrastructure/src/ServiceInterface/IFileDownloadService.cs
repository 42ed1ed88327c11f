using System.IO;
using System.Threading.Tasks;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 下载文件（预览或保存副本），先查本地缓存
    /// </summary>
    public interface IFileDownloadService
    {
        Task<FileInfo> DownloadResource(DownloadTaskModel downloadTaskModel);
    }
}
