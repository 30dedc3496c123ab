/*
 * Backs a dialog that adds a named panel to the configuration. A loop panel gets a single ring
 * channel, and a non-loop panel gets two line channels. The panel is built with the
 * configuration's first cable, so Cables must be non-empty. The add command is enabled only for a
 * non-empty name and closes the window with true.
 */
using Avalonia.Controls;

using Calculator.Common.Enums;
using Calculator.Models;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Panel = Calculator.Models.Panel;

namespace Calculator.ViewModels;

internal sealed partial class AddPanelWindowViewModel(Configuration configuration) : ViewModelBase
{
    private Configuration configuration = configuration;

    [ObservableProperty]
    bool loop = true;
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddPanelCommand))]
    string name = string.Empty;

    [RelayCommand(CanExecute = nameof(CanAddPanel))]
    private void AddPanel(Window window)
    {
        var panel = new Panel(configuration.Cables.First())
        {
            Name = Name,
            IsLoop = Loop
        };
        var firstChannel = new Channel
        {
            Name = Loop ? ELineName.LineRing : ELineName.Line1
        };
        panel.Channels.Add(firstChannel);
        if (!Loop)
        {
            var secondChannel = new Channel
            {
                Name = ELineName.Line2
            };
            panel.Channels.Add(secondChannel);
        }
        configuration.Panels.Add(panel);

        window.Close(true);
    }

    private bool CanAddPanel() => !string.IsNullOrEmpty(Name);
}
