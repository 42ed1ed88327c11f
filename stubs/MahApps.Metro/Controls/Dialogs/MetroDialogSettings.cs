// Stand-in for MahApps.Metro's dialog settings and result types: MetroDialogSettings,
// MetroDialogColorScheme, MessageDialogStyle and MessageDialogResult.
namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>Colours of a dialog; the stand-in draws every dialog in the theme's colours.</summary>
    public enum MetroDialogColorScheme
    {
        Theme
    }

    /// <summary>Which buttons a message dialog shows.</summary>
    public enum MessageDialogStyle
    {
        Affirmative,
        AffirmativeAndNegative
    }

    /// <summary>The button a message dialog was closed with (closing it otherwise is Negative).</summary>
    public enum MessageDialogResult
    {
        Negative,
        Affirmative
    }

    /// <summary>Texts and options for one dialog, or (as MetroWindow.MetroDialogOptions) a window's defaults.</summary>
    public class MetroDialogSettings
    {
        public MetroDialogSettings()
        {
            AffirmativeButtonText = "OK";
            NegativeButtonText = "Cancel";
            DefaultText = "";
            ColorScheme = MetroDialogColorScheme.Theme;
            AnimateShow = true;
            AnimateHide = true;
        }

        public string AffirmativeButtonText { get; set; }

        public string NegativeButtonText { get; set; }

        /// <summary>The text an input dialog starts with.</summary>
        public string DefaultText { get; set; }

        public MetroDialogColorScheme ColorScheme { get; set; }

        /// <summary>Kept for callers; the stand-in's dialog windows do not animate.</summary>
        public bool AnimateShow { get; set; }

        /// <summary>Kept for callers; the stand-in's dialog windows do not animate.</summary>
        public bool AnimateHide { get; set; }
    }
}
