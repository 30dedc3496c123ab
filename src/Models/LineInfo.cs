/*
 * Observable pair of a cable and a line length; Brand and Name are read through to the current
 * cable.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Calculator.Models
{
    internal sealed partial class LineInfo : ObservableObject
    {
        [ObservableProperty]
        private Cable cable;
        [ObservableProperty]
        private double lineLength;
        public string Brand => Cable.Brand;
        public string Name => Cable.Name;
    }
}
