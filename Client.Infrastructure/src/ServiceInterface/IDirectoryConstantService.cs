namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 程序使用的目录
    /// </summary>
    public interface IDirectoryConstantService
    {
        string GenerateNewFilePath();
    }
}
