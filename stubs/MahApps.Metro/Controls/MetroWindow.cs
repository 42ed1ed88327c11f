// Stand-in for MahApps.Metro.Controls.MetroWindow: a plain WPF window that follows the theme colours
// set by ThemeManager, shows its Flyouts over its content, and holds the MetroDialogOptions the
// dialog API reads (the dialogs themselves are separate modal windows owned by this one).
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using MahApps.Metro.Controls.Dialogs;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
        public static readonly DependencyProperty FlyoutsProperty =
            DependencyProperty.Register("Flyouts", typeof(FlyoutsControl), typeof(MetroWindow),
                new PropertyMetadata(null, OnFlyoutsChanged));

        public MetroWindow()
        {
            MetroDialogOptions = new MetroDialogSettings();
            Template = BuildTemplate();
            ThemeManager.Follow(this, BackgroundProperty, ThemeManager.WhiteBrushKey, Brushes.White);
            ThemeManager.Follow(this, ForegroundProperty, ThemeManager.BlackBrushKey, Brushes.Black);
        }

        /// <summary>The flyouts shown over the window's content.</summary>
        public FlyoutsControl Flyouts
        {
            get { return (FlyoutsControl)GetValue(FlyoutsProperty); }
            set { SetValue(FlyoutsProperty, value); }
        }

        /// <summary>Defaults for the dialogs shown over this window (button texts and so on).</summary>
        public MetroDialogSettings MetroDialogOptions { get; set; }

        /// <summary>Height of the title bar, used by callers to place windows beside this one.</summary>
        public int TitlebarHeight { get; set; } = 30;

        protected override IEnumerator LogicalChildren
        {
            get
            {
                var children = new List<object>();
                var baseChildren = base.LogicalChildren;
                if (baseChildren != null)
                    while (baseChildren.MoveNext())
                        children.Add(baseChildren.Current);
                if (Flyouts != null)
                    children.Add(Flyouts);
                return children.GetEnumerator();
            }
        }

        /// <summary>True once the window has been shown (a dialog window can then be owned by it).</summary>
        internal bool HasBeenShown
        {
            get { return new WindowInteropHelper(this).Handle != System.IntPtr.Zero; }
        }

        private static void OnFlyoutsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (MetroWindow)d;
            if (e.OldValue != null)
                window.RemoveLogicalChild(e.OldValue);
            if (e.NewValue != null)
                window.AddLogicalChild(e.NewValue);
        }

        // Border > AdornerDecorator > Grid { content, flyouts on top }.
        private static ControlTemplate BuildTemplate()
        {
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));

            var adorner = new FrameworkElementFactory(typeof(AdornerDecorator));
            var grid = new FrameworkElementFactory(typeof(Grid));

            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(ContentProperty));
            content.SetValue(ContentPresenter.ContentTemplateProperty, new TemplateBindingExtension(ContentTemplateProperty));

            var flyouts = new FrameworkElementFactory(typeof(ContentPresenter));
            flyouts.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(FlyoutsProperty));

            grid.AppendChild(content);
            grid.AppendChild(flyouts);
            adorner.AppendChild(grid);
            border.AppendChild(adorner);
            return new ControlTemplate(typeof(MetroWindow)) { VisualTree = border };
        }
    }
}
