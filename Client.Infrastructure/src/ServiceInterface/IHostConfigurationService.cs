namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 当前模式下各服务的地址
    /// </summary>
    public interface IHostConfigurationService
    {
        string MoocWebApiBase { get; }
        string UserBehaviorCollectorWebApiBase { get; }
    }
}
