// Stand-in for MahApps.Metro: the assembly attributes, mapping the MahApps XAML namespace
// (http://metro.mahapps.com/winfx/xaml/controls) onto MahApps.Metro.Controls.
using System.Reflection;
using System.Windows.Markup;

[assembly: AssemblyTitle("MahApps.Metro (stand-in)")]
[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsPrefix("http://metro.mahapps.com/winfx/xaml/controls", "controls")]
