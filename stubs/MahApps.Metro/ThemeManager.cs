// Stand-in for MahApps.Metro's ThemeManager, Accent and AppTheme: named accents and app themes, and
// ChangeAppStyle, which writes the chosen colours into the application's resources (the stand-in's
// windows, flyouts, dialogs and progress bars look them up by key, so a change shows at once).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace MahApps.Metro
{
    /// <summary>A named accent colour.</summary>
    public class Accent
    {
        internal Accent(string name, Color color)
        {
            Name = name;
            Color = color;
        }

        public string Name { get; private set; }

        internal Color Color { get; private set; }
    }

    /// <summary>A named base theme: a window background and a text colour.</summary>
    public class AppTheme
    {
        internal AppTheme(string name, Color background, Color foreground)
        {
            Name = name;
            Background = background;
            Foreground = foreground;
        }

        public string Name { get; private set; }

        internal Color Background { get; private set; }

        internal Color Foreground { get; private set; }
    }

    public static class ThemeManager
    {
        // Resource keys written by ChangeAppStyle and read by the stand-in's controls.
        internal const string AccentColorKey = "AccentColor";
        internal const string AccentColorBrushKey = "AccentColorBrush";
        internal const string HighlightColorKey = "HighlightColor";
        internal const string HighlightBrushKey = "HighlightBrush";
        internal const string WindowTitleColorBrushKey = "WindowTitleColorBrush";
        internal const string WhiteColorKey = "WhiteColor";
        internal const string WhiteBrushKey = "WhiteBrush";       // window, flyout and dialog background
        internal const string BlackColorKey = "BlackColor";
        internal const string BlackBrushKey = "BlackBrush";       // text on that background

        private static readonly List<Accent> _accents = new List<Accent>
        {
            new Accent("Red", Color.FromRgb(0xD8, 0x2A, 0x20)),
            new Accent("Green", Color.FromRgb(0x4C, 0xA3, 0x2A)),
            new Accent("Blue", Color.FromRgb(0x1E, 0x8B, 0xD6)),
            new Accent("Purple", Color.FromRgb(0x6A, 0x3F, 0xC8)),
            new Accent("Orange", Color.FromRgb(0xE8, 0x70, 0x12)),
            new Accent("Lime", Color.FromRgb(0x9C, 0xBE, 0x1E)),
            new Accent("Teal", Color.FromRgb(0x10, 0x9C, 0x98)),
            new Accent("Cyan", Color.FromRgb(0x22, 0xA8, 0xD8)),
            new Accent("Cobalt", Color.FromRgb(0x10, 0x56, 0xD8)),
            new Accent("Indigo", Color.FromRgb(0x5A, 0x10, 0xF0)),
            new Accent("Pink", Color.FromRgb(0xE8, 0x6C, 0xC8)),
            new Accent("Amber", Color.FromRgb(0xEE, 0xA8, 0x10)),
            new Accent("Brown", Color.FromRgb(0x7E, 0x5A, 0x3A)),
            new Accent("Steel", Color.FromRgb(0x62, 0x74, 0x88)),
        };

        // "Light" and "Dark" are the names the client configuration stores ("Dark" is its default);
        // "BaseLight" and "BaseDark" are the same themes under MahApps' own names.
        private static readonly List<AppTheme> _appThemes = new List<AppTheme>
        {
            new AppTheme("BaseLight", Colors.White, Colors.Black),
            new AppTheme("BaseDark", Color.FromRgb(0x25, 0x25, 0x25), Colors.White),
            new AppTheme("Light", Colors.White, Colors.Black),
            new AppTheme("Dark", Color.FromRgb(0x25, 0x25, 0x25), Colors.White),
        };

        public static IEnumerable<Accent> Accents
        {
            get { return _accents; }
        }

        public static IEnumerable<AppTheme> AppThemes
        {
            get { return _appThemes; }
        }

        /// <summary>
        /// Writes the accent and theme colours into the application's resources. Does nothing when
        /// any argument is null (a name that matched no accent or theme).
        /// </summary>
        public static void ChangeAppStyle(Application app, Accent newAccent, AppTheme newTheme)
        {
            if (app == null || newAccent == null || newTheme == null)
                return;
            if (!app.Dispatcher.CheckAccess())
            {
                app.Dispatcher.Invoke(new Action(() => ChangeAppStyle(app, newAccent, newTheme)));
                return;
            }

            var resources = app.Resources;
            var highlight = Darken(newAccent.Color);
            resources[AccentColorKey] = newAccent.Color;
            resources[AccentColorBrushKey] = Frozen(newAccent.Color);
            resources[HighlightColorKey] = highlight;
            resources[HighlightBrushKey] = Frozen(highlight);
            resources[WindowTitleColorBrushKey] = Frozen(newAccent.Color);
            resources[WhiteColorKey] = newTheme.Background;
            resources[WhiteBrushKey] = Frozen(newTheme.Background);
            resources[BlackColorKey] = newTheme.Foreground;
            resources[BlackBrushKey] = Frozen(newTheme.Foreground);
        }

        /// <summary>
        /// Puts the default style (Blue on BaseLight) into the application's resources unless a
        /// style is already there, so the stand-in's resource references always find a brush.
        /// </summary>
        internal static void EnsureAppStyle()
        {
            var app = Application.Current;
            if (app == null || !app.Dispatcher.CheckAccess())
                return;
            if (app.TryFindResource(AccentColorBrushKey) == null || app.TryFindResource(WhiteBrushKey) == null)
                ChangeAppStyle(app, _accents.First(a => a.Name == "Blue"), _appThemes.First(t => t.Name == "BaseLight"));
        }

        /// <summary>
        /// Makes <paramref name="property"/> of <paramref name="element"/> follow the application
        /// resource <paramref name="key"/> (falling back to <paramref name="fallback"/> without an
        /// application).
        /// </summary>
        internal static void Follow(FrameworkElement element, DependencyProperty property, string key, Brush fallback)
        {
            EnsureAppStyle();
            if (Application.Current != null)
                element.SetResourceReference(property, key);
            else
                element.SetValue(property, fallback);
        }

        private static SolidColorBrush Frozen(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }

        private static Color Darken(Color color)
        {
            return Color.FromRgb((byte)(color.R * 0.8), (byte)(color.G * 0.8), (byte)(color.B * 0.8));
        }
    }
}
