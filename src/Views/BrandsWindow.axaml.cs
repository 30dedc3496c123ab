using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Calculator.Views;

internal sealed partial class BrandsWindow : Window
{
    public BrandsWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Cancelling makes an awaited ShowDialog on this window return false.
    /// </summary>
    private void OnCancel(object? sender, RoutedEventArgs e) => Close(false);
}
