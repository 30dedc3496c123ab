/*
 * Exercises the panel view model: adding, deleting, moving, retyping, copying and dragging
 * devices, editing cables and grid cells, and the calculation and validation that each of these
 * triggers. NewPanel gives a fresh main view model with one ring or two-line unit, and Line
 * snapshots a channel's top-level devices. SelectNode and GridRows reach into the shown view to
 * drive the tree and read the grid. The calculation tests fix worked numbers: an MC adds 20 to the
 * line current and 12.6 + 0.1 = 12.7 Ohm for a 100 m segment of the default cable.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.VisualTree;
using Calculator.Common.Enums;
using Calculator.Models;
using Calculator.Models.Base;
using Calculator.ViewModels;
using Eremex.AvaloniaUI.Controls.DataGrid;
using Eremex.AvaloniaUI.Controls.TreeList;
using Xunit;

namespace Calculator.Tests;

/// <summary>Jobs 12-20: the panel view's commands and the calculation they rest on.</summary>
public class PanelTests
{
    /// <summary>
    /// Each call makes its own main view model, window and unit named P; loop picks a ring or two
    /// lines.
    /// </summary>
    private static async Task<(MainViewModel Main, PanelConfigurationViewModel Panel)> NewPanel(bool loop)
    {
        var main = new MainViewModel();
        Ui.Main(main);
        return (main, await Ui.AddPanel(main, "P", loop));
    }

    /// <summary>
    /// A snapshot of the channel's direct children only: branch devices are left out, and later
    /// changes are not reflected, so tests call it again after each command.
    /// </summary>
    private static List<Device> Line(PanelConfigurationViewModel panel, int index = 0) => panel.Panel.Channels[index].Children.ToList();

    private static T ViewControl<T>(MainViewModel main, string name) where T : Control
        => main.SelectedView!.FindControl<T>(name)!;

    /// <summary>Selects the tree's node of that line or device the way a click or an arrow key does.</summary>
    private static void SelectNode(MainViewModel main, PanelChild node)
    {
        // Layout is forced first so that the tree's item containers exist before they are searched
        // by DataContext.
        Ui.Main(main).UpdateLayout();
        ViewControl<TreeListControl>(main, "Tree").GetVisualDescendants().OfType<TreeViewItem>()
            .First(item => item.DataContext == node).Focus(NavigationMethod.Directional);
    }

    /// <summary>The devices of the grid's shown rows, top to bottom.</summary>
    private static List<object?> GridRows(MainViewModel main)
    {
        var grid = ViewControl<DataGridControl>(main, "DevicesGrid");
        grid.UpdateLayout();
        // Rows are filtered to visible ones and sorted by GetIndex, so the result follows the
        // order shown on screen rather than the order of containers in the visual tree.
        return grid.GetVisualDescendants().OfType<DataGridRow>().Where(row => row.IsVisible)
            .OrderBy(row => row.GetIndex()).Select(row => row.DataContext).ToList();
    }

    [AvaloniaFact]
    public async Task AddDevices_IntoLineAndIntoBranch_CountsAddressesAndTables()
    {
        var (_, panel) = await NewPanel(loop: true);
        // The isolator goes onto the line, selecting it sends the two MCs into its branch, and
        // selecting the channel again puts the AMC_44 back on the line.
        await Ui.AddDevices(panel, EDeviceType.ISO_FP_T);
        panel.SelectedElement = Line(panel)[0];
        await Ui.AddDevices(panel, EDeviceType.MC, count: 2);
        panel.SelectedElement = panel.Panel.Channels[0];
        await Ui.AddDevices(panel, EDeviceType.AMC_44, addresses: 8);

        Assert.Equal(2, Line(panel)[0].Children.Count);
        Assert.Same(Line(panel)[0], Line(panel)[0].Children[0].SublineRootElement);
        Assert.Equal(10, panel.CountAddress);
        Assert.Equal(2, panel.DeviceCountInfosChannel1.Single(info => info.Type == EDeviceType.MC).Amount);
        Assert.Equal(40.2, panel.Panel.Channels[0].Children[0].Children[1].Consumption);
    }

    [AvaloniaFact]
    public async Task AddDevice_AddressLimit_DisablesAdd()
    {
        var (_, panel) = await NewPanel(loop: true);
        // Each MC takes one address, so 255 of them give 255 used addresses, and AddDevice can no
        // longer execute.
        await Ui.AddDevices(panel, EDeviceType.MC, count: 255);

        Assert.Equal(255, panel.CountAddress);
        Assert.False(panel.AddDeviceCommand.CanExecute(null));
    }

    [AvaloniaFact]
    public async Task DeleteDevices_OnlyAfterYes()
    {
        var (_, panel) = await NewPanel(loop: true);
        await Ui.AddDevices(panel, EDeviceType.MC, count: 2);
        panel.SelectedElement = Line(panel)[0];

        Ui.ThenPress("No");
        // No leaves both devices in place.
        panel.DeleteDeviceCommand.Execute(null);
        Assert.Equal(2, Line(panel).Count);
        Ui.ThenPress("Yes");
        panel.DeleteDeviceCommand.Execute(null);

        // One MC is left, with one address and a line current of 20.
        Assert.Single(Line(panel));
        Assert.Equal(1, panel.CountAddress);
        Assert.Equal(20, panel.LineICommon);

        // A line in the selection is passed over; every selected device still goes.
        await Ui.AddDevices(panel, EDeviceType.MC, count: 2);
        // The first device is both SelectedElement and an entry of SelectedElements, and the
        // channel is in the selection as well.
        panel.SelectedElement = Line(panel)[0];
        panel.SelectedElements.Add(Line(panel)[0]);
        panel.SelectedElements.Add(panel.Panel.Channels[0]);
        panel.SelectedElements.Add(Line(panel)[2]);
        Ui.ThenPress("Yes");
        panel.DeleteDeviceCommand.Execute(null);

        // Of the three devices, the first and third go; the remaining middle one has
        // AlternationCount 1, the value for the first row, so numbering is redone after the
        // delete.
        Assert.Single(Line(panel));
        Assert.Equal(1, panel.CountAddress);
        Assert.Equal(1, Line(panel)[0].AlternationCount);
    }

    [AvaloniaFact]
    public async Task UpDown_MovesDeviceAndRecalculates()
    {
        var (main, panel) = await NewPanel(loop: true);
        await Ui.AddDevices(panel, EDeviceType.MC, length: 10);
        // MC with a segment of 10, then IPD_SHA with a segment of 20.
        await Ui.AddDevices(panel, EDeviceType.IPD_SHA, length: 20);
        var second = Line(panel)[1];
        panel.SelectedElement = second;

        // Moved to first place, the IPD_SHA's TotalLength is its own 20 alone; back in second
        // place it is 10 + 20 = 30, because TotalLength sums the segments from the panel to the
        // device.
        panel.UpDeviceCommand.Execute(null);
        Assert.Same(second, Line(panel)[0]);
        // The grid's shown rows follow the new order.
        Assert.Equal(Line(panel), GridRows(main));
        Assert.Equal(1, second.AlternationCount);
        Assert.Equal(20, second.TotalLength);
        // The first device cannot move up any further.
        Assert.False(panel.UpDeviceCommand.CanExecute(null));

        panel.DownDeviceCommand.Execute(null);
        Assert.Same(second, Line(panel)[1]);
        Assert.Equal(30, second.TotalLength);
    }

    [AvaloniaFact]
    public async Task ChangeType_AndUsedAddresses()
    {
        var (_, panel) = await NewPanel(loop: true);
        await Ui.AddDevices(panel, EDeviceType.MC);
        var device = Line(panel)[0];
        panel.SelectedElement = device;

        Ui.Then(window =>
        {
            var dialog = (ChangeDeviceWindowViewModel)window.DataContext!;
            // The new type and its used address count are set together, so the AMC_44 occupies 8
            // addresses.
            dialog.NewDeviceType = EDeviceType.AMC_44;
            dialog.UsedAddress = 8;
            Ui.Press(window, "UpdateButton");
        });
        await panel.ChangeDeviceTypeCommand.ExecuteAsync(null);
        // The same device object is retyped in place, and Name holds its EDeviceType.
        Assert.Equal(EDeviceType.AMC_44, device.Name);
        Assert.Equal(8, panel.CountAddress);

        Ui.Then(window =>
        {
            ((ChangeUsedAddressesCountWindowViewModel)window.DataContext!).NewAddressedUsedValue = 3;
            Ui.Press(window, "ChangeButton");
        });
        await panel.EditUsedAddressesCountCommand.ExecuteAsync(null);
        Assert.Equal(3, panel.CountAddress);
    }

    [AvaloniaFact]
    public async Task EditCable_RenamesPanelAndSetsLineCableAndLength()
    {
        var (main, panel) = await NewPanel(loop: true);
        await Ui.AddDevices(panel, EDeviceType.MC, count: 2, length: 10);
        // Any catalogue cable other than the first will do; index 4 is the fifth of the five
        // cables.
        var thick = main.CurrentConfiguration.Cables[4];

        Ui.Then(window =>
        {
            var dialog = (CableChangeParametersWindowViewModel)window.DataContext!;
            dialog.PanelName = "Renamed";
            dialog.ShouldChangeCableType = true;
            dialog.Cable = thick;
            dialog.ShouldChangeCableLength = true;
            dialog.LineLength = 50;
            Ui.Press(window, "ChangeButton");
        });
        await panel.EditCableCommand.ExecuteAsync(null);

        Assert.Equal("Renamed", panel.Name);
        // Every device on the line, and the unit itself, take the chosen cable.
        Assert.All(Line(panel), device => Assert.Same(thick, device.Cable));
        Assert.Same(thick, panel.Panel.Cable);
        Assert.Equal(150, panel.LineCableLength1);
    }

    [AvaloniaFact]
    public async Task EditCable_LineWithNoLastCable_TakesFirstCatalogueCable()
    {
        var (main, panel) = await NewPanel(loop: false);
        await Ui.AddDevices(panel, EDeviceType.MC, length: 100);
        panel.SelectedElement = Line(panel)[0];
        panel.CopyDevicesCommand.Execute(null);
        panel.SelectedElement = panel.Panel.Channels[1];
        panel.PasteDevicesCommand.Execute(null);
        Line(panel, 1)[0].Cable = main.CurrentConfiguration.Cables[4];
        panel.SelectedElement = panel.Panel.Channels[0];

        Ui.Then(window =>
        {
            var dialog = (CableChangeParametersWindowViewModel)window.DataContext!;
            dialog.SelectedChannel = panel.Panel.Channels[1];
            // Only the cable-type flag is set, and the dialog's cable choice stays as the dialog
            // opened.
            dialog.ShouldChangeCableType = true;
            Ui.Press(window, "ChangeButton");
        });
        await panel.EditCableCommand.ExecuteAsync(null);

        Assert.Same(main.CurrentConfiguration.Cables[0], Line(panel, 1)[0].Cable);
        // 12.7 is 100 m × 0.126 Ohm/m + 0.1 Ohm, the first cable's value worked out in
        // Calc_RingAgainstTwoLines.
        Assert.Equal(12.7, panel.LineR2);
    }

    [AvaloniaFact]
    public async Task CopyPasteDevices_AddsClones()
    {
        var (main, panel) = await NewPanel(loop: false);
        await Ui.AddDevices(panel, EDeviceType.MC);
        // The channel and then the device are selected through the tree, as a user would, and that
        // selection is what the view's copy button depends on.
        SelectNode(main, panel.Panel.Channels[0]);
        SelectNode(main, Line(panel)[0]);
        Assert.True(ViewControl<Button>(main, "CopyDevicesButton").IsEffectivelyEnabled);
        panel.CopyDevicesCommand.Execute(null);
        panel.SelectedElement = panel.Panel.Channels[1];

        panel.PasteDevicesCommand.Execute(null);

        Assert.Single(Line(panel, 1));
        Assert.Same(panel.Panel.Channels[1], Line(panel, 1)[0].SublineRootElement);
        // The clone adds its own address and current: two MCs give 2 addresses and 2 × 20 = 40.
        Assert.Equal(2, panel.CountAddress);
        Assert.Equal(40, panel.LineICommon);
    }

    [AvaloniaFact]
    public async Task Drag_OntoOtherLineAndIntoBranch()
    {
        var (_, panel) = await NewPanel(loop: false);
        await Ui.AddDevices(panel, EDeviceType.ISO_FP_T);
        await Ui.AddDevices(panel, EDeviceType.MC);
        var mc = Line(panel)[1];
        var isolator = Line(panel)[0];

        panel.StartDragCommand.Execute(new TreeListStartDragEventArgs([new TreeListNode(mc)]));
        var over = new TreeListDragEventArgs(new TreeListNode(panel.Panel.Channels[1]));
        panel.DragOverCommand.Execute(over);
        panel.DropCommand.Execute(over);
        var complete = new TreeListCompleteDragDropEventArgs();
        panel.CompleteDragDropCommand.Execute(complete);

        Assert.Equal(DragDropEffects.Move, over.Effects);
        Assert.True(complete.Handled);
        Assert.Same(mc, Line(panel, 1).Single());
        Assert.Equal(1, panel.DeviceCountInfosChannel2.Single().Amount);

        panel.StartDragCommand.Execute(new TreeListStartDragEventArgs([new TreeListNode(mc)]));
        panel.DropCommand.Execute(new TreeListDragEventArgs(new TreeListNode(isolator)));
        Assert.Same(isolator, mc.SublineRootElement);
        Assert.Empty(Line(panel, 1));

        var dragOwn = new TreeListDragEventArgs(new TreeListNode(mc));
        panel.DragOverCommand.Execute(dragOwn);
        // Dragging the MC over its own node allows no effect.
        Assert.Equal(DragDropEffects.None, dragOwn.Effects);
    }

    [AvaloniaFact]
    public async Task GridEdit_OfLengthRecalculates_OtherColumnsDoNot()
    {
        var (main, panel) = await NewPanel(loop: true);
        await Ui.AddDevices(panel, EDeviceType.MC, length: 10);
        var device = Line(panel)[0];

        // Setting the property alone does not recalculate; a change raised for the Name column
        // leaves the total at 10, and only the LineLength column brings it to 40.
        device.LineLength = 40;
        panel.GridCellValueChangedCommand.Execute(new DataGridCellEventArgsBase(new GridColumn("Name"), device));
        Assert.Equal(10, panel.LineCableLength1);
        panel.GridCellValueChangedCommand.Execute(new DataGridCellEventArgsBase(new GridColumn("LineLength"), device));
        Assert.Equal(40, panel.LineCableLength1);
        Assert.Equal(40, panel.LineInfos.Single().LineLength);

        // A length over its limit typed into the grid's cell commits, recalculates and shows the error.
        var grid = ViewControl<DataGridControl>(main, "DevicesGrid");
        grid.SelectedItem = device;
        // Columns[3] is the length column, which is where the typed 3500 lands.
        grid.CurrentColumn = grid.Columns[3];
        // BeginEdit opens a text editor in the cell; the editor bound to the device is found and
        // typed into, and CommitEdit pushes the value on to the calculation.
        Assert.True(grid.BeginEdit());
        Ui.Pump();
        var box = grid.GetVisualDescendants().OfType<TextBox>().Single(editor => editor.DataContext == device);
        box.Focus();
        box.Text = "3500";
        Assert.True(grid.CommitEdit());
        Assert.Equal(3500, panel.LineCableLength1);
        // 3500 is over the limit, so the panel reports an error on LineCableLength1.
        Assert.NotNull(panel.GetErrors("LineCableLength1"));
    }

    [AvaloniaFact]
    public async Task Calc_RingAgainstTwoLines()
    {
        var (_, ring) = await NewPanel(loop: true);
        var (_, lines) = await NewPanel(loop: false);
        foreach (var panel in new[] { ring, lines })
            await Ui.AddDevices(panel, EDeviceType.MC, count: 2, length: 100);
        lines.SelectedElement = lines.Panel.Channels[1];
        await Ui.AddDevices(lines, EDeviceType.MC, length: 100);

        // 0.126 Ohm/m: 12.6 Ohm a segment plus 0.1 Ohm for each isolator.
        Assert.Equal(25.4, ring.LineRCommon);
        // Ring: 2 × 12.7 = 25.4 Ohm over 200 of cable, with 2 × 20 = 40 of current.
        Assert.Equal(200, ring.LineCableLength1);
        Assert.Equal(40, ring.LineICommon);
        Assert.Equal(25.4, lines.LineR1);
        Assert.Equal(12.7, lines.LineR2);
        Assert.Equal(38.1, lines.LineRCommon);
        Assert.Equal(60, lines.LineICommon);
        // The common table counts all three MCs across both lines, while the ring unit leaves its
        // common table empty.
        Assert.Equal(2, lines.DeviceCountInfosChannel1.Single().Amount);
        Assert.Equal(3, lines.DeviceCountInfosCommon.Single().Amount);
        Assert.Empty(ring.DeviceCountInfosCommon);
    }

    [AvaloniaFact]
    public async Task Calc_InvertedDeviceSwapsStandbyAndAlarm()
    {
        var (_, panel) = await NewPanel(loop: true);
        await Ui.AddDevices(panel, EDeviceType.AM_NO);
        await Ui.AddDevices(panel, EDeviceType.AM_NO, inverted: true);

        // The plain AM_NO adds 1.2 on standby and 7.0 in alarm, and the inverted one the reverse,
        // so both sums are 8.2.
        Assert.Equal(1.2 + 7.0, panel.LineICommon);
        Assert.Equal(7.0 + 1.2, panel.LineIAlarmCommon);
        Assert.Equal(1.2, Line(panel)[0].Consumption);
        // Consumption accumulates along the line: 1.2 for the first device, then 1.2 + 7.0 = 8.2
        // for the second.
        Assert.Equal(8.2, Line(panel)[1].Consumption);
    }

    [AvaloniaFact]
    public async Task Calc_TrippedIsolatorsRaiseShortCircuitCurrent()
    {
        var (_, panel) = await NewPanel(loop: true);
        await Ui.AddDevices(panel, EDeviceType.IPD_SHA, count: 3);
        // Three plain IPD_SHA add no short-circuit current.
        var plain = panel.LineIKZCommon;
        await Ui.AddDevices(panel, EDeviceType.IPD_SHA_ISO, count: 3);

        Assert.Equal(0, plain);
        Assert.Equal(2.1, panel.LineICommon);
        // The six detectors draw 2.1 in all, and the three isolating ones raise the short-circuit
        // current from 0 to 6.1.
        Assert.Equal(6.1, panel.LineIKZCommon);
    }

    [AvaloniaFact]
    public async Task Validate_AtLimitPasses_OverLimitFlagged_BackUnderClears()
    {
        var (_, panel) = await NewPanel(loop: true);
        // 3000 lies exactly on the limit and passes without errors.
        await Ui.AddDevices(panel, EDeviceType.MC, length: 3000);
        var device = Line(panel)[0];

        Assert.Equal(3000, panel.LineCableLength1);
        Assert.Null(panel.GetErrors("LineCableLength1"));
        Assert.False(device.PropertyErrors.ContainsKey(nameof(Device.TotalLength)));

        device.LineLength = 3000.5;
        // Calc is called directly because setting LineLength does not recalculate.
        panel.Calc();
        // Half a metre over the limit flags the panel's length and resistance, the device's
        // TotalLength, and a general mark on its NameString.
        Assert.NotNull(panel.GetErrors("LineCableLength1"));
        Assert.NotNull(panel.GetErrors("LineRCommon"));
        Assert.Equal("Превышен допустимый параметр!", device.PropertyErrors[nameof(Device.TotalLength)][0]);
        Assert.Equal("У элемента некорректные параметры!", device.PropertyErrors[nameof(Device.NameString)][0]);

        device.LineLength = 10;
        panel.Calc();
        // Back at 10, the next Calc clears every error on the panel and on the device.
        Assert.False(panel.HasErrors);
        Assert.False(device.HasErrors);
    }

    [AvaloniaFact]
    public async Task Validate_ErrorInBranchMarksItsOwner()
    {
        var (_, panel) = await NewPanel(loop: true);
        await Ui.AddDevices(panel, EDeviceType.ISO_FP_T);
        var isolator = Line(panel)[0];
        panel.SelectedElement = isolator;
        await Ui.AddDevices(panel, EDeviceType.MC, length: 3500);

        // A branch device that is out of range gives its isolator the child-error message on
        // NameString.
        Assert.Contains("У дочерних элементов некорректные параметры!", isolator.PropertyErrors[nameof(Device.NameString)]);

        // A length edit in the branch, before the recalculation, marks the owner and its line.
        var child = isolator.Children[0];
        child.LineLength = 10;
        // Calc with a valid 10 clears the marks first, so the mark checked next comes from the
        // 3500 edit alone.
        panel.Calc();
        child.LineLength = 3500;
        Assert.Equal("У дочерних элементов некорректные параметры!", panel.Panel.Channels[0].PropertyErrors[nameof(Device.NameString)][0]);

        // An edit of the owner's own valid value keeps its children's mark.
        isolator.LineLength = 20;
        Assert.Equal(["У дочерних элементов некорректные параметры!"], isolator.PropertyErrors[nameof(Device.NameString)]);

        // With the owner's own value out of range, a valid edit in its branch keeps the owner's own mark.
        isolator.LineLength = 3500;
        child.LineLength = 20;
        // The list holds only the owner's own message, not the child one.
        Assert.Equal(["У элемента некорректные параметры!"], isolator.PropertyErrors[nameof(Device.NameString)]);
    }

    [AvaloniaFact]
    public async Task View_CellShowsDeviceErrorAndClearsIt()
    {
        var (main, panel) = await NewPanel(loop: true);
        await Ui.AddDevices(panel, EDeviceType.MC, length: 10);
        var view = main.SelectedView!;
        // The editor gets a GridCellData over the device and a binding to the first TotalLength
        // error, as a grid cell has, and is added to the view so that the binding resolves.
        var editor = new Eremex.AvaloniaUI.Controls.Editors.TextEditor { DataContext = new GridCellData(Line(panel)[0]) };
        editor.Bind(Eremex.AvaloniaUI.Controls.Editors.BaseEditor.ErrorTextProperty, new Avalonia.Data.Binding("Row.PropertyErrors[TotalLength][0]"));
        ((Avalonia.Controls.Panel)view.Content!).Children.Add(editor);

        Line(panel)[0].LineLength = 3500;
        panel.Calc();
        Assert.Equal("Превышен допустимый параметр!", editor.ErrorText);
        Line(panel)[0].LineLength = 10;
        panel.Calc();
        // The error text follows PropertyErrors: it is set after Calc with 3500, and null once
        // Calc with 10 clears the entry.
        Assert.Null(editor.ErrorText);
    }
}
