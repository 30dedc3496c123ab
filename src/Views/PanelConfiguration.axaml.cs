/*
 * Builds the device configuration panel in code after its markup loads: toolbar buttons get icon
 * content, the grid's column headers share one template, and the device grid's columns get cell
 * templates and headers.
 */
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
        // Must run first, because the named buttons and the grid used below come from the loaded
        // markup.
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
        // Indexes count only RowTemplateColumn columns, in declared order, so the grid needs at
        // least six of them or the indexing below throws.
        var columns = DevicesGrid.Columns.OfType<RowTemplateColumn>().ToList();
        columns[0].CellTemplate = CreateTotalLengthCellTemplate();
        columns[1].CellTemplate = CreateTotalResistanceCellTemplate();
        columns[2].CellTemplate = CreateFullLineResistanceCellTemplate();
        columns[3].Header = DeviceColumnTemplates.BuildDeviceConsumptionHeader(null!);
        // Both template arguments are ignored, so every cell gets a newly built control whatever
        // its row data.
        columns[3].CellTemplate = new FuncDataTemplate<object>((_, _) => (Control)DeviceColumnTemplates.BuildDeviceConsumptionCell(null!));
        columns[4].Header = DeviceColumnTemplates.BuildLineConsumptionHeader(null!);
        columns[4].CellTemplate = new FuncDataTemplate<object>((_, _) => (Control)DeviceColumnTemplates.BuildLineConsumptionCell(null!));
        columns[5].Header = DeviceColumnTemplates.BuildVoltageDropHeader(null!);
    }
}
