/*
 * Drives a dialog that edits one panel. It can rename the panel and push a chosen cable type and
 * line length to every device below one of its channels. The constructor picks the channel and a
 * starting cable, and ChangeCable applies whatever the flags enable. Only the ring channel also
 * updates the panel's own cable and length, and the window then closes with the result true.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia.Controls;
using Calculator.Common.Enums;
using Calculator.Models;
using Calculator.Models.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Panel = Calculator.Models.Panel;

namespace Calculator.ViewModels;

internal sealed partial class CableChangeParametersWindowViewModel : ViewModelBase
{
    [ObservableProperty]
    private double lineLength = 1;

    [ObservableProperty]
    private Cable cable;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ChangeCableCommand))]
    private string panelName;

    [ObservableProperty]
    private Channel selectedChannel;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ChangeCableCommand))]
    private bool shouldChangeCableLength;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ChangeCableCommand))]
    private bool shouldChangeCableType;

    public CableChangeParametersWindowViewModel(Panel panel,
        ObservableCollection<Cable> cables, PanelChild currentChannel)
    {
        CurrentPanel = panel;
        // A non-null currentChannel must be a Channel, or the cast throws. A null one falls back
        // to the panel's first channel.
        SelectedChannel = currentChannel != null
            ? (Channel)currentChannel
            : CurrentPanel.Channels.First();
        PanelName = CurrentPanel.Name;
        Cables = cables;
        // The channel's last added cable is preferred. Otherwise the first catalogue cable is
        // used, which requires Cables to be non-empty.
        Cable = SelectedChannel?.LastAddedCableItem == null
            ? Cables.First()
            : SelectedChannel.LastAddedCableItem;
    }

    public ObservableCollection<Cable> Cables { get; }

    public Panel CurrentPanel { get; }

    [RelayCommand(CanExecute = nameof(CanChangeCable))]
    private void ChangeCable(Window window)
    {
        if (PanelName != CurrentPanel.Name)
        {
            CurrentPanel.Name = PanelName;
        }

        // This runs even when only the name changed. With both flags false, the walk visits the
        // devices but sets nothing.
        ChangeCableWithChildrenDevices(SelectedChannel);
        // Only the ring channel also passes the change to the panel's own cable and line length.
        if (SelectedChannel.Name == ELineName.LineRing)
        {
            if (ShouldChangeCableType)
            {
                CurrentPanel.Cable = Cable;
            }

            if (ShouldChangeCableLength)
            {
                CurrentPanel.LineLength = LineLength;
            }
        }

        window.Close(true);
    }

    /// <summary>
    /// The dialog can be confirmed only when at least one change is requested. PanelName and both
    /// flags notify this command.
    /// </summary>
    private bool CanChangeCable() => ShouldChangeCableType || ShouldChangeCableLength ||
        PanelName != CurrentPanel.Name;

    /// <summary>
    /// The walk is depth-first: each child of source gets the enabled values before its own
    /// children are visited. For a channel holding device A, which holds B, A is updated first and
    /// then B.
    /// </summary>
    private void ChangeCableWithChildrenDevices(PanelChild source)
    {
        foreach (var device in source.Children)
        {
            if (ShouldChangeCableType)
            {
                device.Cable = Cable;
            }

            if (ShouldChangeCableLength)
            {
                device.LineLength = LineLength;
            }

            if (device.Children.Any())
            {
                ChangeCableWithChildrenDevices(device);
            }
        }
    }

    /// <summary>
    /// Switching channels resets Cable to that channel's last added cable, otherwise the first
    /// catalogue cable. The constructor sets the channel before Cables, and then sets Cable itself.
    /// </summary>
    partial void OnSelectedChannelChanged(Channel value) => Cable = value.LastAddedCableItem ?? Cables?.First();
}
