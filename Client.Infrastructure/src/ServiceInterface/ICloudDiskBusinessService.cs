using System;
using System.Threading.Tasks;
using Client.Infrastructure.ViewModel.File;
using Client.Infrastructure.ViewModel.Folder;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 云盘目录与文件的操作
    /// </summary>
    public interface ICloudDiskBusinessService
    {
        DirectoryViewModel CloudDiskRoot { get; }
        DirectoryViewModel CurrentDirectory { get; }
        event EventHandler CurrentDirectoryChanged;
        Task UpdateCloudDisk();
        void SetCurrentDirectory(DirectoryViewModel directory);
        void MoveFileToDirectory(DirectoryViewModel destination, DirectoryFileViewModel file);
        void MoveDirectoryToAnotherDirectory(DirectoryViewModel source, DirectoryViewModel destination);
        void MoveUpDirectory(DirectoryViewModel directory);
        void DeleteDirectory(DirectoryViewModel directory);
        void RenameDirectory(DirectoryViewModel directory);
        void DeleteFile(DirectoryFileViewModel file);
        void MoveUpFile(DirectoryFileViewModel file);
    }
}
