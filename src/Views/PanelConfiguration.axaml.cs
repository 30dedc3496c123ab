using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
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

        AddDeviceButton.Content = CreateAddIcon();
        DeleteDeviceButton.Content = CreateMinimizeIcon();
        UpDeviceButton.Content = CreateArrowUpIcon();
        DownDeviceButton.Content = CreateArrowDownIcon();
        ChangeDeviceTypeButton.Content = CreateReverseIcon();
        EditUsedAddressesCountButton.Content = CreateLineNumberingIcon();
        EditCableButton.Content = CreateEditIcon();

        DevicesGrid.Styles.Add(new Style(selector => selector.OfType<DataGridColumnHeader>())
        {
            Setters = { new Setter(TemplateProperty, CreateColumnHeaderTemplate()) }
        });
        var columns = DevicesGrid.Columns.OfType<RowTemplateColumn>().ToList();
        columns[0].CellTemplate = CreateTotalLengthCellTemplate();
        columns[1].CellTemplate = CreateTotalResistanceCellTemplate();
        columns[2].CellTemplate = CreateFullLineResistanceCellTemplate();
        columns[3].Header = XamlClosure_6.Build_13(null!);
        columns[3].CellTemplate = new FuncDataTemplate<object>((_, _) => (Control)XamlClosure_6.Build_14(null!));
        columns[4].Header = XamlClosure_6.Build_15(null!);
        columns[4].CellTemplate = new FuncDataTemplate<object>((_, _) => (Control)XamlClosure_6.Build_16(null!));
        columns[5].Header = XamlClosure_6.Build_17(null!);
    }
}
