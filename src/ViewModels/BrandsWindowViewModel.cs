/*
 * Backs a brand-list editor over the configuration's CableBrands collection. Adding appends a name
 * that is non-empty and not yet listed. Removing clears that brand from every cable that used it,
 * recalculates each panel, and then drops the names from the list.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Calculator.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DynamicData;
using Calculator.Common.Extensions;

namespace Calculator.ViewModels;

internal sealed partial class BrandsWindowViewModel : ViewModelBase
{
    private readonly Configuration configuration;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RemoveLineCommand))]
    private ObservableCollection<string> brandList;

    private readonly IEnumerable<PanelConfigurationViewModel> panels;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(AddLineCommand))]
    private string newBrandName = string.Empty;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RemoveLineCommand))]
    private string selectedBrand = string.Empty;

    [ObservableProperty]
    private ObservableCollection<string> selectedBrands = new();

    public BrandsWindowViewModel(Configuration configuration,
        IEnumerable<PanelConfigurationViewModel> panels)
    {
        // BrandList holds the configuration's own CableBrands collection, so edits made through
        // the commands show up in the bound list.
        BrandList = configuration.CableBrands;
        this.configuration = configuration;
        this.panels = panels;
    }

    [RelayCommand]
    private void AddLine()
    {
        if (!string.IsNullOrEmpty(NewBrandName) && !configuration.CableBrands.Contains(NewBrandName))
        {
            configuration.CableBrands.Add(NewBrandName);
        }
    }

    [RelayCommand(CanExecute = nameof(CanRemoveBrand))]
    private void RemoveLine()
    {
        // This snapshot of the selection means the loop and the final Remove work on a fixed set,
        // even if the bound selection changes while brands are removed.
        var toRemoveList = new List<string>();
        toRemoveList.AddRange(SelectedBrands);
        foreach (var it in toRemoveList
                     .Where(brandToRemove => brandToRemove != string.Empty)
                     .SelectMany(brandToRemove => configuration.Cables, (brandToRemove, cable) => new { brandToRemove, cable })
                     .Where(d => d.cable.Brand == d.brandToRemove)
                     .Select(d => d.cable))
        {
            it.Brand = string.Empty;
        }

        // Recalculation runs after the cables lose the brand, so the results see the cleared
        // value.
        panels.ForEachM(item => item.Calc());
        configuration.CableBrands.Remove(toRemoveList);
    }

    /// <summary>
    /// The command is enabled while SelectedBrand is non-empty, and a change to that field notifies
    /// RemoveLineCommand.
    /// </summary>
    public bool CanRemoveBrand() => !string.IsNullOrEmpty(SelectedBrand);
}
