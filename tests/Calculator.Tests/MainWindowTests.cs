/*
 * Exercises the main window and its dialogs through MainViewModel: the start state, adding,
 * removing, copying and pasting panels, switching the theme, the about box, and the cables and
 * brands catalogues. Each test builds its own view model and window. Each dialog's answer is set
 * up before the command that opens it, and the captured values are checked after the command
 * finishes. Catalogue edits are checked both in the configuration's lists and in the devices and
 * units that use them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using Avalonia.Styling;
using Calculator.Common.Enums;
using Calculator.Models;
using Calculator.ViewModels;
using Calculator.Views;
using Eremex.AvaloniaUI.Controls.DataGrid;
using Xunit;

namespace Calculator.Tests;

/// <summary>Jobs 1-4 and 7-10: the main window, its panel list and its dialogs.</summary>
public class MainWindowTests
{
    [AvaloniaFact]
    public void Start_ShowsMenuThemeSwitchAndEmptyPanelList()
    {
        var main = Ui.Main(new MainViewModel());

        // A fresh window has a menu, a two-entry theme list and no selected view, because no panel
        // exists yet.
        Assert.NotEmpty(main.GetLogicalDescendants().OfType<Menu>());
        Assert.Equal(2, Ui.Find<ListBox>(main, "ThemeSwitch").ItemCount);
        Assert.Null(((MainViewModel)main.DataContext!).SelectedView);
    }

    [AvaloniaFact]
    public async Task AddPanel_RingAndTwoLines_AddDisabledOnEmptyName()
    {
        var vm = new MainViewModel();
        Ui.Main(vm);

        var ring = await Ui.AddPanel(vm, "Ring", loop: true);
        var twoLines = await Ui.AddPanel(vm, "Lines", loop: false);
        bool? addEnabled = null;
        // The third add dialog is only inspected: with its name left empty, the Add button's
        // command cannot execute, and Close(false) dismisses the dialog without adding a panel.
        Ui.Then(window =>
        {
            addEnabled = Ui.Find<Button>(window, "AddButton").Command!.CanExecute(window);
            window.Close(false);
        });
        await vm.AddPanelCommand.ExecuteAsync(null);

        // A ring unit has the single LineRing channel, and a non-ring unit has Line1 and Line2.
        Assert.Equal([ELineName.LineRing], ring.Panel.Channels.Select(channel => channel.Name));
        Assert.Equal([ELineName.Line1, ELineName.Line2], twoLines.Panel.Channels.Select(channel => channel.Name));
        Assert.False(addEnabled);
        Assert.Equal(2, vm.Panels.Count);
        // Selecting a panel shows its PanelConfiguration view.
        Assert.IsType<PanelConfiguration>(vm.SelectedView);
    }

    [AvaloniaFact]
    public async Task RemovePanel_RemovedAfterYes_KeptAfterNo()
    {
        var vm = new MainViewModel();
        Ui.Main(vm);
        await Ui.AddPanel(vm, "A", true);

        Ui.ThenPress("No");
        // Execute is not awaited, so the count is checked only after the Pump call.
        vm.RemovePanelCommand.Execute(null);
        Ui.Pump();
        Assert.Single(vm.Panels);

        Ui.ThenPress("Yes");
        vm.RemovePanelCommand.Execute(null);
        Ui.Pump();
        Assert.Empty(vm.Panels);
        // Removal also takes the panel out of the model's Panels and clears the view, because no
        // panel is left.
        Assert.Empty(vm.CurrentConfiguration.Panels);
        Assert.Null(vm.SelectedView);
    }

    [AvaloniaFact]
    public async Task CopyPaste_AddsDeepCloneWithDevices()
    {
        var vm = new MainViewModel();
        Ui.Main(vm);
        var source = await Ui.AddPanel(vm, "A", false);
        await Ui.AddDevices(source, EDeviceType.MC, count: 2);

        vm.CopyPanelCommand.Execute(null);
        // Paste adds a copy of the panel copied before it and selects the copy.
        vm.PastePanelCommand.Execute(null);

        var copy = vm.SelectedPanel!;
        Assert.NotSame(source, copy);
        Assert.Equal(2, copy.Panel.Channels.Count);
        Assert.Equal(2, copy.Panel.Channels[0].Children.Count);
        // The copy is deep: its devices are new instances, and each cloned device's
        // SublineRootElement is the clone's own channel, not the source's.
        Assert.NotSame(source.Panel.Channels[0].Children[0], copy.Panel.Channels[0].Children[0]);
        Assert.Same(copy.Panel.Channels[0], copy.Panel.Channels[0].Children[0].SublineRootElement);
        // The same devices give the same calculated current.
        Assert.Equal(source.LineICommon, copy.LineICommon);
    }

    [AvaloniaFact]
    public void Theme_SwitchesBothWays()
    {
        var vm = new MainViewModel();
        Ui.Main(vm);

        // The view model's variant sets the application-wide RequestedThemeVariant in both
        // directions.
        vm.SelectedThemeVariant = ThemeVariant.Dark;
        Assert.Equal(ThemeVariant.Dark, Application.Current!.RequestedThemeVariant);
        vm.SelectedThemeVariant = ThemeVariant.Light;
        Assert.Equal(ThemeVariant.Light, Application.Current!.RequestedThemeVariant);
    }

    [AvaloniaFact]
    public async Task About_ShowsVersionAndCloses()
    {
        var vm = new MainViewModel();
        Ui.Main(vm);
        string? version = null;
        var closed = false;
        Ui.Then(window =>
        {
            // The version is read from the about box's view model, and the box is closed through
            // its CloseButton.
            version = ((AboutWindowViewModel)window.DataContext!).Version;
            window.Closed += (_, _) => closed = true;
            Ui.Press(window, "CloseButton");
        });

        await vm.ShowAboutWindowCommand.ExecuteAsync(null);

        Assert.Equal("1.0.0.0", version);
        Assert.True(closed);
    }

    [AvaloniaFact]
    public async Task Cables_AddEditResistivityRemove()
    {
        var vm = new MainViewModel();
        Ui.Main(vm);
        var panel = await Ui.AddPanel(vm, "A", true);
        await Ui.AddDevices(panel, EDeviceType.MC, length: 100);
        // The cable is kept before the dialog opens so that it can be edited and then removed.
        var firstCable = vm.CurrentConfiguration.Cables[0];
        var resistanceBefore = panel.LineRCommon;
        var resistanceAfterEdit = 0d;
        bool segmentAnnounced = false, segmentAnnouncedOnEdit = false;
        // Records whether the device announces TotalResistance; the value is copied right after
        // the resistivity edit is handled.
        panel.Panel.Channels[0].Children[0].PropertyChanged += (_, e) => segmentAnnounced |= e.PropertyName == nameof(Device.TotalResistance);

        Ui.Then(window =>
        {
            var cables = (CablesWindowViewModel)window.DataContext!;
            // One cable is added and one removed, and the catalogue ends at five, so it also
            // starts with five.
            Ui.Press(window, "AddButton");
            firstCable.Resistivity = 1;
            // The grid's value-changed command is raised by hand with a Resistivity column, as
            // after a cell edit; the unit's resistance must rise at once and the device must
            // announce its new total.
            cables.GridCellValueChangedCommand.Execute(new DataGridCellEventArgsBase(new GridColumn("Resistivity"), firstCable));
            resistanceAfterEdit = panel.LineRCommon;
            segmentAnnouncedOnEdit = segmentAnnounced;
            cables.SelectedCable = firstCable;
            Ui.ThenPress("Yes");
            // Removal asks for confirmation, which is answered Yes.
            Ui.Press(window, "RemoveButton");
            window.Close();
        });
        await vm.ShowCablesCommand.ExecuteAsync(null);

        Assert.True(resistanceAfterEdit > resistanceBefore);
        Assert.True(segmentAnnouncedOnEdit);
        Assert.Equal(5, vm.CurrentConfiguration.Cables.Count);
        Assert.DoesNotContain(firstCable, vm.CurrentConfiguration.Cables);
        // With its cable removed, both the device and the unit move to the catalogue's new first
        // cable.
        Assert.Same(vm.CurrentConfiguration.Cables[0], panel.Panel.Channels[0].Children[0].Cable);
        Assert.Same(vm.CurrentConfiguration.Cables[0], panel.Panel.Cable);
    }

    [AvaloniaFact]
    public async Task Brands_AddTwoIgnoreEmptyRemoveOne()
    {
        var vm = new MainViewModel();
        Ui.Main(vm);
        var cable = vm.CurrentConfiguration.Cables[0];
        // The brands dialog opens from the cables window, so its answer is nested inside the
        // answer for the cables window.
        Ui.Then(cablesWindow =>
        {
            Ui.Then(window =>
            {
                var brands = (BrandsWindowViewModel)window.DataContext!;
                // The empty name adds no entry, and no B1 is left at the end, as the final list
                // shows.
                foreach (var name in new[] { "B1", "B2", "", "B1" })
                {
                    brands.NewBrandName = name;
                    Ui.Press(window, "AddButton");
                }
                // A cable that uses B1 shows what removal does to users of the brand: the cable's
                // brand becomes empty.
                cable.Brand = "B1";
                brands.SelectedBrands.Add("B1");
                brands.SelectedBrand = "B1";
                Ui.Press(window, "RemoveButton");
                window.Close();
                cablesWindow.Close();
            });
            Ui.Press(cablesWindow, "BrandsButton");
        });
        await vm.ShowCablesCommand.ExecuteAsync(null);

        // The four built-in brands come first and stay, followed by the added B2.
        Assert.Equal(["КПСнг(А)-frls", "КПСЭнг(А)-frls", "КПСнг(А)-frhf", "КПСЭнг(А)-frhf", "B2"], vm.CurrentConfiguration.CableBrands);
        Assert.Equal(string.Empty, cable.Brand);
    }
}
