using System.Threading.Tasks;
using Client.Infrastructure.ViewModel.Folder;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 新建和编辑学习单元的对话框
    /// </summary>
    public interface ILearningUnitMessageBoxService
    {
        Task New(LearningUnitViewModel learningUnit);
        Task Edit(LearningUnitViewModel learningUnit);
    }
}
