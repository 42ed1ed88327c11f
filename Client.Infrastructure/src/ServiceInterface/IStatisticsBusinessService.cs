using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Client.Infrastructure.ViewModel;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 学习进度统计
    /// </summary>
    public interface IStatisticsBusinessService
    {
        Task UpdateWholeCourseProgress(ObservableCollection<ProgressClassViewModel> classes);
        Task UpdateCurrentStudentLearningUnitProgress(ProgressStudentViewModel student);
    }
}
