/*
 * Declares one asynchronous Initialize step that reports success as a bool.
 */
using System.Threading.Tasks;

namespace Client.Infrastructure
{
    public interface ICourseEnterInitializer
    {
        Task<bool> Initialize();
    }
}
