using Client.Infrastructure.ViewModel.File;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 按文件类型呈现文件的单元（图片、XPS、视频、Flash）
    /// </summary>
    public interface IPresenterUnit
    {
        void PassTargetParameter(FileViewModel file, string path);
        void Start();
        void Release();
    }
}
