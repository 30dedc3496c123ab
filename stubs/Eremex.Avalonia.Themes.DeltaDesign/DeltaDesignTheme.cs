// Stand-in for the Eremex DeltaDesign theme (not served by any registry): it hands on to Avalonia's
// Fluent theme and the DataGrid's Fluent theme.
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Styling;
using Avalonia.Themes.Fluent;

namespace Eremex.AvaloniaUI.Themes.DeltaDesign;

public class DeltaDesignTheme : Styles
{
    public DeltaDesignTheme()
    {
        Add(new FluentTheme());
        Add(new StyleInclude(new Uri("avares://Eremex.Avalonia.Themes.DeltaDesign/"))
        {
            Source = new Uri("avares://Avalonia.Controls.DataGrid/Themes/Fluent.xaml")
        });
    }
}
