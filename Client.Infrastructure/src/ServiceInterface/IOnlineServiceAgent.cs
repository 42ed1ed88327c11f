using System.Collections.Generic;
using System.Threading.Tasks;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 课堂的在线用户
    /// </summary>
    public interface IOnlineServiceAgent
    {
        Task<IEnumerable<string>> GetCouresOnlineUsers(string courseId);
    }
}
