/*
 * Groups the panels, cable types and cable brand names in observable collections that start empty,
 * so bound views see additions and removals.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace Calculator.Models
{
    public sealed partial class Configuration : ObservableObject
    {
        [ObservableProperty]
        ObservableCollection<Panel> panels = [];
        [ObservableProperty]
        ObservableCollection<Cable> cables = [];

        [ObservableProperty]
        ObservableCollection<string> cableBrands = [];
    }
}
