/*
 * Gives an about window the executing assembly's version and a command that closes the window
 * passed to it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Avalonia.Controls;
using System.Reflection;

namespace Calculator.ViewModels;

internal sealed partial class AboutWindowViewModel : ViewModelBase
{
    [ObservableProperty]
    private string _version = Assembly.GetExecutingAssembly().GetName().Version!.ToString();

    /// <summary>
    /// The generated CloseCommand takes the window as its command parameter.
    /// </summary>
    [RelayCommand]
    private void Close(Window thisWindow)
    {
        thisWindow.Close();
    }
}
