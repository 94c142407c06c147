// Stands in for MahApps.Metro: the XAML namespace of its controls and the namespaces the program names in usings.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls.Dialogs")]
[assembly: XmlnsPrefix("http://metro.mahapps.com/winfx/xaml/controls", "mah")]

namespace MahApps.Metro
{
    internal static class NamespaceMarker { }
}

namespace MahApps.Metro.IconPacks
{
    internal static class NamespaceMarker { }
}
