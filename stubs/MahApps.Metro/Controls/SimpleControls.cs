// Stand-in for the MahApps.Metro.Controls the parts use only as containers: MetroTabControl,
// MetroAnimatedSingleRowTabControl, MetroTabItem, TransitioningContentControl and MetroProgressBar.
// Each is the WPF control it derives from (the progress bar fills with the theme's accent colour).
using System.Windows.Controls;
using System.Windows.Media;

namespace MahApps.Metro.Controls
{
    public class MetroTabControl : TabControl
    {
    }

    public class MetroAnimatedSingleRowTabControl : TabControl
    {
    }

    public class MetroTabItem : TabItem
    {
    }

    public class TransitioningContentControl : ContentControl
    {
    }

    public class MetroProgressBar : ProgressBar
    {
        public MetroProgressBar()
        {
            ThemeManager.Follow(this, ForegroundProperty, ThemeManager.AccentColorBrushKey, Brushes.SteelBlue);
        }
    }
}
