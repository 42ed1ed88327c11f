using System.IO;
using System.Threading.Tasks;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 下载并缓存图片
    /// </summary>
    public interface IImageDownloadService
    {
        Task<FileInfo> DownloadImage(string imageUrl);
    }
}
