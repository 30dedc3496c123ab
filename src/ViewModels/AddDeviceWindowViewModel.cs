/*
 * Backs a dialog that adds one or more devices of a chosen type to a panel child while keeping
 * total addresses under ValidationParameterLimits.LimitDevices. The constructor seeds cable and
 * line length from the channel's last added values. Choosing a type resets count, address bounds
 * and consumption figures. Changing count or addresses used recomputes how many devices and
 * addresses per device still fit. The add command is enabled only when a type is set and the
 * totals fit; it appends Count devices, stores the cable and length on the channel and closes the
 * window with true.
 */
using System.Collections.ObjectModel;

using Avalonia.Controls;

using Calculator.Common.Enums;
using Calculator.Common.Items;
using Calculator.Models;
using Calculator.Models.Base;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Calculator.ViewModels;
internal sealed partial class AddDeviceWindowViewModel : ViewModelBase
{
    private readonly PanelChild panelChild;
    private readonly int currentAddressCount;
    private readonly Channel currentChannel;

    internal AddDeviceWindowViewModel(PanelChild panelChild, int currentAddressCount, Channel currentChannel, ObservableCollection<Cable> cables)
    {
        this.panelChild = panelChild;
        this.currentAddressCount = currentAddressCount;
        this.currentChannel = currentChannel;
        Cables = cables;
        // Cables must be non-empty unless the channel already remembers a cable, since First
        // throws on an empty collection.
        Cable = currentChannel.LastAddedCableItem ?? Cables.First();
        // A remembered length of zero or less falls back to 1.0.
        LineLength = currentChannel.LastAddedCableLength > 0.0 ? currentChannel.LastAddedCableLength : 1.0;
    }

    public ObservableCollection<Cable> Cables { get; }
    public DeviceItem DeviceItem => Type is null ? new DeviceItem() : DeviceItem.DeviceItems[(EDeviceType)Type];
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddDeviceCommand))]
    int count = 1;
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddDeviceCommand))]
    int addressesUsed;
    [ObservableProperty]
    double lineLength;
    [ObservableProperty]
    Cable cable;
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddDeviceCommand))]
    int maximumAddresses = 1;
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddDeviceCommand))]
    int maximumAddressesPerDeviceAvailable;
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddDeviceCommand))]
    int maximumDeviceCountAvailable = 1;
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddDeviceCommand))]
    int minimumAddresses;
    [ObservableProperty]
    double totalResistance;
    [ObservableProperty]
    bool hasIKZ;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(DeviceItemConsumption), nameof(DeviceItemConsumptionAlarm))]
    bool hasInverseMode;
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddDeviceCommand)), NotifyPropertyChangedFor(nameof(DeviceItemConsumption), nameof(DeviceItemConsumptionAlarm))]
    bool isInverted;
    [ObservableProperty]
    double deviceItemConsumption;
    [ObservableProperty]
    double deviceItemConsumptionAlarm;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(DeviceItem)), NotifyCanExecuteChangedFor(nameof(AddDeviceCommand))]
    EDeviceType? type;

    partial void OnAddressesUsedChanged(int oldValue, int newValue) => SetMaximumDevicesAndAddressesAvailable();

    partial void OnCountChanged(int oldValue, int newValue) => SetMaximumDevicesAndAddressesAvailable();

    partial void OnLineLengthChanged(double value) => CalcTotalResistance();

    partial void OnCableChanged(Cable value) => CalcTotalResistance();

    /// <summary>
    /// Inverse mode swaps the two figures: when inverted, normal consumption shows the alarm value
    /// and alarm consumption shows the normal value.
    /// </summary>
    partial void OnIsInvertedChanged(bool value)
    {
        if (value)
        {
            DeviceItemConsumption = DeviceItem.ConsumptionAlarm;
            DeviceItemConsumptionAlarm = DeviceItem.Consumption;
            return;
        }

        DeviceItemConsumption = DeviceItem.Consumption;
        DeviceItemConsumptionAlarm = DeviceItem.ConsumptionAlarm;
    }

    /// <summary>
    /// Types with no addresses get a minimum and usage of 0; other types default to using all their
    /// addresses. The next call may then lower MaximumAddresses to what still fits.
    /// </summary>
    partial void OnTypeChanged(EDeviceType? value)
    {
        Count = 1;
        MinimumAddresses = (DeviceItem.CountAddress != 0) ? 1 : 0;
        MaximumAddresses = DeviceItem.CountAddress;
        AddressesUsed = DeviceItem.CountAddress != 0 ? MaximumAddresses : 0;
        SetMaximumDevicesAndAddressesAvailable();
        HasIKZ = DeviceItem.HasIKZ;
        HasInverseMode = DeviceItem.HasInverseMode;
        IsInverted = false;
        // Set explicitly because assigning false above raises no change callback when IsInverted
        // was already false.
        DeviceItemConsumption = DeviceItem.Consumption;
        DeviceItemConsumptionAlarm = DeviceItem.ConsumptionAlarm;
    }

    private void SetMaximumDevicesAndAddressesAvailable()
    {
        // Free addresses are the limit minus currentAddressCount; with 40 free and Count 3, each
        // device may use 13 (integer division). A zero divisor falls back to the whole free
        // amount.
        MaximumAddressesPerDeviceAvailable = Count > 0 ? (ValidationParameterLimits.LimitDevices - currentAddressCount) / Count : ValidationParameterLimits.LimitDevices - currentAddressCount;
        MaximumDeviceCountAvailable = AddressesUsed > 0 ? (ValidationParameterLimits.LimitDevices - currentAddressCount) / AddressesUsed : ValidationParameterLimits.LimitDevices - currentAddressCount;
        // The upper bound is the smaller of the type's address count and the per-device allowance.
        MaximumAddresses = DeviceItem.CountAddress > MaximumAddressesPerDeviceAvailable ? MaximumAddressesPerDeviceAvailable : DeviceItem.CountAddress;
    }

    /// <summary>
    /// Addresses per device must lie within the bounds, and their product with Count must fit in
    /// the free addresses.
    /// </summary>
    private bool CanChangeValue() => AddressesUsed >= MinimumAddresses && AddressesUsed <= MaximumAddresses && AddressesUsed * Count <= ValidationParameterLimits.LimitDevices - currentAddressCount;

    [RelayCommand(CanExecute = nameof(CanAddDevice))]
    void AddDevice(Window window)
    {
        // Each iteration creates a separate Device; IsInverted is stored only when the type
        // supports inverse mode, so a leftover flag is ignored.
        foreach (var _ in Enumerable.Range(0, Count))
            panelChild.Children.Add(new Device
            {
                Name = (EDeviceType)Type!,
                LineLength = LineLength,
                Cable = Cable,
                SublineRootElement = panelChild,
                AddressesUsed = AddressesUsed,
                IsInverted = HasInverseMode && IsInverted
            });


        // Read back by the constructor to seed the next dialog on this channel.
        currentChannel.LastAddedCableItem = Cable;
        currentChannel.LastAddedCableLength = LineLength;

        window.Close(true);
    }

    private void CalcTotalResistance()
    {
        // Example: 3 m × resistivity 0.01234567 = 0.03703701, rounded to 0.037.
        TotalResistance = Math.Round(LineLength * Cable.Resistivity, 4);
    }

    private bool CanAddDevice() => Type != null && CanChangeValue();

    /// <summary>
    /// Closes with false so the caller can tell cancel from add.
    /// </summary>
    [RelayCommand]
    private void Close(Window window) => window.Close(false);
}
