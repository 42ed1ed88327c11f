using System.Threading.Tasks;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 退出程序前要完成的工作
    /// </summary>
    public interface IFinalizer
    {
        Task TaskToFinalize();
    }
}
