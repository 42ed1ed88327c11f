using System.Collections.Generic;
using Client.Infrastructure.ViewModel;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 导出统计表
    /// </summary>
    public interface IExporter
    {
        void ExportStatisticToXlsx(List<ProgressStudentViewModel> list);
    }
}
