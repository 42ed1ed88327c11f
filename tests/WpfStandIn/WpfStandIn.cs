// Test-only stand-in for WPF (PresentationCore and PresentationFramework), which Mono on Linux
// does not have. Mono must load every type a loaded class or a compiled method names, so the
// clients' non-UI code (view models and services that mention a window, the clipboard or a
// control on paths the tests do not take) can only run if these types exist. They only carry the
// names and members the tested code refers to: no rendering, no input, no real window, and no XAML
// loaded (LoadComponent does nothing). The test project copies the two assemblies into its output;
// the clients on Windows use real WPF.
#if CORE
namespace System.Windows.Media
{
    public class Visual : DependencyObject { }
}

namespace System.Windows
{
    public class UIElement : Media.Visual { }

    public static class Clipboard
    {
        private static string _text = "";
        public static void SetText(string text) { _text = text; }
        public static string GetText() { return _text; }
    }
}
#else
namespace System.Windows
{
    public class FrameworkElement : UIElement
    {
        public object DataContext { get; set; }
    }

    public class Window : Controls.ContentControl { }

    public class Application : Threading.DispatcherObject
    {
        public static Application Current { get { return null; } }
        public Window MainWindow { get; set; }
        public void Shutdown() { }
        public static void LoadComponent(object component, Uri resourceLocator) { }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement { }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class UserControl : ContentControl { }

    public class HeaderedContentControl : ContentControl { }

    public class TabItem : HeaderedContentControl { }

    public class ScrollViewer : ContentControl { }

    public class Button : ContentControl { }

    public class TextBlock : FrameworkElement { }

    public class StackPanel : FrameworkElement { }

    public class Grid : FrameworkElement { }

    public class DockPanel : FrameworkElement { }

    public class ColumnDefinition { }

    public class GridSplitter : Control { }

    public class ItemsControl : Control { }
}

namespace System.Windows.Controls.Primitives
{
    public class Selector : ItemsControl { }
}

namespace System.Windows.Controls
{
    public class TabControl : Primitives.Selector { }

    public class ListView : Primitives.Selector { }
}

namespace System.Windows.Markup
{
    public interface IStyleConnector
    {
        void Connect(int connectionId, object target);
    }
}
#endif
