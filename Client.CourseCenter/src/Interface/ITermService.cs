/*
 * Supplies all terms as view models, plus the identifier of the current term.
 */
using System.Collections.Generic;
using Client.Infrastructure.ViewModel;

namespace Client.CourseCenter.Interface
{
    public interface ITermService
    {
        /// <summary>
        /// 获取所有学期
        /// </summary>
        List<TermViewModel> GetTerms();

        /// <summary>
        /// 当前学期的ID
        /// </summary>
        string CurrentTermId { get; }
    }
}
