using Client.Infrastructure.ViewModelInterface;
using Model.Behavior;

namespace Client.CourseTabs.TotalScore
{
    /// <summary>
    /// View model of the 总成绩 tab. No file says what the tab shows, so it shows nothing; the
    /// behaviour data names no tab for it, so entering it only leaves the tab shown before.
    /// </summary>
    public class TotalScorePanelViewModel : ICourseTabItemViewModel
    {
        public string Header
        {
            get { return "总成绩"; }
        }

        public TabEnum Tab
        {
            get { return TabEnum.None; }
        }

        public void OnTabNavigated()
        {
        }
    }
}
