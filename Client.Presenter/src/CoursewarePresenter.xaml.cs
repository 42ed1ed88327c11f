/*
 * Code-behind for the courseware window. It takes the injected view model as DataContext and gives
 * it a reference back to this window. SetSingle and SetDual switch the grid between one pane and
 * two panes. Closing runs the view model's close command and then only hides the window.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Infrastructure.ViewInterface;
using Client.Infrastructure.ViewModelInterface;

namespace Client.Presenter
{
    /// <summary>
    /// CoursewarePresenter.xaml 的交互逻辑
    /// </summary>
    public partial class CoursewarePresenter : ICoursewarePresenter
    {
        /// <summary>
        /// 初始化课件窗口。
        /// </summary>
        public CoursewarePresenter(ICoursewarePresenterViewModel viewModel)
        {
            InitializeComponent();
            // The cast below requires the injected view model to be a
            // CoursewarePresenterViewModel; any other implementation throws InvalidCastException.
            DataContext = viewModel;
            ((CoursewarePresenterViewModel)DataContext).View = this;
        }

        private void CoursewarePresenterOnClosing(
            object sender, CancelEventArgs e)
        {
            ((CoursewarePresenterViewModel) this.DataContext).ClosePresenterCommand.Execute();
            Visibility = Visibility.Hidden;
            // Cancelling keeps the singleton window usable, because a WPF window cannot be shown
            // again once it has closed.
            e.Cancel = true;
        }

        private void CoursewarePresenterOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 当鼠标左键按下时，允许拖动窗口
            DragMove();
        }

        private void CoursewarePresenter_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (WindowState == WindowState.Maximized)
                WindowState = WindowState.Normal;
            else
                WindowState = WindowState.Maximized;
        }

        /// <summary>
        ///     调整窗口布局呈现单一的课件；
        /// </summary>
        public void SetSingle()
        {
            // Star weights 1:0:0 give column 0 the whole width. SetDual splits what remains after
            // the 6-pixel divider equally between columns 0 and 2.
            Column0.SetValue(ColumnDefinition.WidthProperty, new GridLength(1, GridUnitType.Star));
            Column1.SetValue(ColumnDefinition.WidthProperty, new GridLength(0, GridUnitType.Star));
            Column2.SetValue(ColumnDefinition.WidthProperty, new GridLength(0, GridUnitType.Star));
        }

        /// <summary>
        ///     调整窗口布局呈现双物课件；
        /// </summary>
        public void SetDual()
        {
            Column0.SetValue(ColumnDefinition.WidthProperty, new GridLength(1, GridUnitType.Star));
            Column1.SetValue(ColumnDefinition.WidthProperty, new GridLength(6, GridUnitType.Pixel));
            Column2.SetValue(ColumnDefinition.WidthProperty, new GridLength(1, GridUnitType.Star));
        }
    }
}
