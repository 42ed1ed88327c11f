// Stand-in for MahApps.Metro's BaseMetroDialog and SimpleDialog: holds the caller's view and a
// title; DialogManager.ShowMetroDialogAsync shows the view in a modal window titled with Title.
// The dialog itself is no visual (only WindowsBase types), so view models holding one load where
// WPF's PresentationFramework is absent.
using System.Windows;

namespace MahApps.Metro.Controls.Dialogs
{
    public abstract class BaseMetroDialog : DependencyObject
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(BaseMetroDialog), new PropertyMetadata(null));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>What the dialog window shows.</summary>
        public object Content { get; set; }

        /// <summary>True while the dialog is shown.</summary>
        public bool IsVisible
        {
            get { return HostWindow != null; }
        }

        // The DialogWindow this dialog is shown in while it is shown (set and cleared by
        // DialogManager); typed object so that loading a dialog needs no WPF window type.
        internal object HostWindow { get; set; }
    }

    /// <summary>A dialog whose body is the caller's view.</summary>
    public class SimpleDialog : BaseMetroDialog
    {
        public object DialogBody
        {
            get { return Content; }
            set { Content = value; }
        }
    }
}
