// Stand-in for the Eremex Avalonia controls: the XAML namespace the program's views map.
using Avalonia.Metadata;

[assembly: XmlnsDefinition("https://www.eremexcontrols.net/avaloniaui", "Eremex.AvaloniaUI.Controls.Common")]
[assembly: XmlnsDefinition("https://www.eremexcontrols.net/avaloniaui", "Eremex.AvaloniaUI.Controls.Editors")]
[assembly: XmlnsDefinition("https://www.eremexcontrols.net/avaloniaui", "Eremex.AvaloniaUI.Controls.DataGrid")]
[assembly: XmlnsDefinition("https://www.eremexcontrols.net/avaloniaui", "Eremex.AvaloniaUI.Controls.TreeList")]
