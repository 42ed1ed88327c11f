/*
 * One course-page tab: its caption, its TabEnum value and its OnTabNavigated callback.
 */
using Model.Behavior;

namespace Client.Infrastructure.ViewModelInterface
{
    /// <summary>
    /// 课堂主页的页签
    /// </summary>
    public interface ICourseTabItemViewModel
    {
        string Header { get; }
        TabEnum Tab { get; }
        void OnTabNavigated();
    }
}
