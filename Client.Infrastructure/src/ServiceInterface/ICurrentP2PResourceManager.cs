namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 当前正在播放的 P2P 资源
    /// </summary>
    public interface ICurrentP2PResourceManager
    {
    }
}
