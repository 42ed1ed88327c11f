using System.Collections.Generic;
using System.Threading.Tasks;
using Model.WebApi;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 学习进度的 Web API
    /// </summary>
    public interface IStatisticsWebApiService
    {
        Task<IEnumerable<LearningUnitProgressModel>> GetCourseLearningUnitProgress(string studentid, string courseid, string termcode);
        Task<IEnumerable<CourseMemeberProgressModel>> GetCourseMemeberProgress(string courseid, string termcode);
        Task<CourseOneMemeberProgressModel> GetOneCourseMemeberProgress(string studentid, string courseid, string termcode);
    }
}
