/*
 * Backs the cable catalogue window over the shared configuration. Deleting cables and editing
 * resistivity or brand in the grid end in recalculating every panel view model. Deleting first
 * asks for confirmation, then moves every panel and device that used the cable to another
 * catalogue cable before removing it. The brand list opens as a dialog that shares the same
 * configuration and panels.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Eremex.AvaloniaUI.Controls;
using Eremex.AvaloniaUI.Controls.DataGrid;
using System.Linq;
using Calculator.Models;
using Calculator.Common.Extensions;
using Calculator.Views;
using Calculator.Common.Enums;
using Calculator.Common;

namespace Calculator.ViewModels;

internal sealed partial class CablesWindowViewModel : ViewModelBase
{
    private readonly Configuration configuration;
    private readonly IEnumerable<PanelConfigurationViewModel> panels;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RemoveLineCommand))]
    private Cable selectedCable;

    public CablesWindowViewModel(Configuration configuration, IEnumerable<PanelConfigurationViewModel> panels)
    {
        this.configuration = configuration;
        this.panels = panels;
    }

    public Configuration Configuration => configuration;

    [RelayCommand]
    private void AddLine()
    {
        Configuration.Cables.Add(new Cable());
        // A second cable makes deletion possible, so the command's enabled state is refreshed.
        RemoveLineCommand.NotifyCanExecuteChanged();
    }

    [RelayCommand(CanExecute = nameof(CanRemoveCable))]
    private void RemoveLine()
    {
        var msgboxResult = MxMessageBox.Show(null, "Вы действительно хотите удалить выбранный кабель?",
            "Удалить", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxResult.Yes, null);
        if (msgboxResult != MessageBoxResult.Yes)
        {
            return;
        }

        // The replacement is the first entry that is not the cable being deleted. CanRemoveCable's
        // count > 1 leaves one to pick.
        var firstCable = configuration.Cables.First(item => item != SelectedCable);
        if (firstCable is null)
        {
            return;
        }

        // References are reassigned before the cable is removed, so no panel or device keeps
        // pointing at a cable that is no longer listed.
        configuration.Panels.ForEachM(item =>
        {
            if (item.Cable == SelectedCable)
            {
                item.Cable = firstCable;
            }

            item.Channels.ForEachM(it =>
            {
                foreach (var device in it.Children)
                    SetCableForChildrenParams(device);
            });
        });
        Configuration.Cables.Remove(SelectedCable);
        panels.ForEachM(item => item.Calc());

        // This recurses through every nested device, comparing against the captured SelectedCable
        // and firstCable.
        void SetCableForChildrenParams(Device device)
        {
            if (device.Cable == SelectedCable)
            {
                device.Cable = firstCable;
            }

            if (!device.Children.Any()) return;
            foreach (var child in device.Children)
                SetCableForChildrenParams(child);
        }
    }

    [RelayCommand]
    private void GridCellValueChanged(DataGridCellEventArgsBase e)
    {
        if (e.Column.FieldName is "Resistivity" or "Brand")
        {
            panels.ForEachM(item => item.Calc());
        }
    }

    /// <summary>
    /// At least one cable is always kept, because deletion needs another cable to reassign to.
    /// </summary>
    private bool CanRemoveCable() => Configuration.Cables.Count > 1;

    [RelayCommand]
    private async Task ShowBrandsList()
        => await ActionManager.ExecuteAndResult<BrandsWindow>(EActionManager.WindowDialog,
                new BrandsWindow { DataContext = new BrandsWindowViewModel(configuration, panels) });
}
