// Stand-in for MahApps.Metro.Controls.Flyout, FlyoutsControl and Position: a panel that lies over
// one edge of a MetroWindow while IsOpen is true, with a close button that sets IsOpen back to false.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace MahApps.Metro.Controls
{
    /// <summary>The window edge a flyout lies along.</summary>
    public enum Position
    {
        Left,
        Right,
        Top,
        Bottom
    }

    /// <summary>Holds a window's flyouts, one over the other.</summary>
    public class FlyoutsControl : ItemsControl
    {
        public FlyoutsControl()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(Grid)));
        }
    }

    public class Flyout : ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(Flyout),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnStateChanged));

        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(Position), typeof(Flyout),
                new PropertyMetadata(Position.Left, OnStateChanged));

        public Flyout()
        {
            Template = BuildTemplate();
            ThemeManager.Follow(this, BackgroundProperty, ThemeManager.WhiteBrushKey, Brushes.White);
            ThemeManager.Follow(this, ForegroundProperty, ThemeManager.BlackBrushKey, Brushes.Black);
            ThemeManager.Follow(this, BorderBrushProperty, ThemeManager.AccentColorBrushKey, Brushes.SteelBlue);
            UpdateState();
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public Position Position
        {
            get { return (Position)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        private static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Flyout)d).UpdateState();
        }

        // Shown only while open, stretched along its edge, with a border on the inner side.
        private void UpdateState()
        {
            // Opening and closing only switch Visibility at once. MahApps slides its flyout in
            // from its edge and back out with an animation.
            Visibility = IsOpen ? Visibility.Visible : Visibility.Collapsed;
            switch (Position)
            {
                case Position.Right:
                    HorizontalAlignment = HorizontalAlignment.Right;
                    VerticalAlignment = VerticalAlignment.Stretch;
                    BorderThickness = new Thickness(2, 0, 0, 0);
                    break;
                case Position.Top:
                    HorizontalAlignment = HorizontalAlignment.Stretch;
                    VerticalAlignment = VerticalAlignment.Top;
                    BorderThickness = new Thickness(0, 0, 0, 2);
                    break;
                case Position.Bottom:
                    HorizontalAlignment = HorizontalAlignment.Stretch;
                    VerticalAlignment = VerticalAlignment.Bottom;
                    BorderThickness = new Thickness(0, 2, 0, 0);
                    break;
                default:
                    HorizontalAlignment = HorizontalAlignment.Left;
                    VerticalAlignment = VerticalAlignment.Stretch;
                    BorderThickness = new Thickness(0, 0, 2, 0);
                    break;
            }
        }

        private static void OnCloseClick(object sender, RoutedEventArgs e)
        {
            var flyout = ((FrameworkElement)sender).TemplatedParent as Flyout;
            if (flyout != null)
                flyout.IsOpen = false;
        }

        // Border > DockPanel { close button at the top right, content }.
        private static ControlTemplate BuildTemplate()
        {
            // The flyout draws no header. MahApps shows the Header property across the top, next
            // to a back-arrow button that closes the flyout. Here a plain × button sits at the top
            // right.
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));

            var dock = new FrameworkElementFactory(typeof(DockPanel));

            var close = new FrameworkElementFactory(typeof(Button));
            close.SetValue(DockPanel.DockProperty, Dock.Top);
            close.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
            close.SetValue(MarginProperty, new Thickness(4));
            close.SetValue(PaddingProperty, new Thickness(8, 0, 8, 2));
            close.SetValue(ContentProperty, "\u00D7");
            close.SetValue(ToolTipProperty, "Close");
            close.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnCloseClick));

            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(ContentProperty));
            content.SetValue(ContentPresenter.ContentTemplateProperty, new TemplateBindingExtension(ContentTemplateProperty));
            content.SetValue(MarginProperty, new TemplateBindingExtension(PaddingProperty));

            dock.AppendChild(close);
            dock.AppendChild(content);
            border.AppendChild(dock);
            return new ControlTemplate(typeof(Flyout)) { VisualTree = border };
        }
    }
}
