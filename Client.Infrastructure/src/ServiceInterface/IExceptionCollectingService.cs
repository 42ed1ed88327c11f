using System;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 收集运行中的异常
    /// </summary>
    public interface IExceptionCollectingService
    {
        void Collect(Exception e);
    }
}
