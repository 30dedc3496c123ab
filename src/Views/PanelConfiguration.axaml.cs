using Avalonia;
using Avalonia.Controls;
using Avalonia.Styling;
using Eremex.AvaloniaUI.Controls.DataGrid;

namespace Calculator.Views;

internal sealed partial class PanelConfiguration : UserControl 
{
    internal PanelConfiguration()
    {
        // Builds the controls declared in the paired AXAML file; without it the panel shows
        // nothing.
        InitializeComponent();
    }
}
