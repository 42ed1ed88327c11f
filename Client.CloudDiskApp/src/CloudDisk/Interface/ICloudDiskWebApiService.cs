/*
 * Declares the cloud-disk calls the business service makes. One call reads the whole tree from the
 * root; the others move, rename or delete by directory or file id and return no result.
 */
using System.Threading.Tasks;
using Model.WebApi;

namespace Client.CloudDisk.Interface
{
    /// <summary>
    /// 云盘目录与文件的 Web API
    /// </summary>
    public interface ICloudDiskWebApiService
    {
        Task<DirectoryModel> GetCloudDiskRoot();
        Task MoveFile(string fileid, string directoryid);
        Task MoveDirectory(string directoryid, string destinationid);
        Task MoveUpDirectory(string directoryid);
        Task MoveUpFile(string fileid);
        Task RenameDirectory(string directoryid, string newtitle);
        Task DeleteDirectory(string directoryid);
        Task DeleteFile(string fileid);
    }
}
