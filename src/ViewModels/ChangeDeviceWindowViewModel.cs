/*
 * Backs a dialog that changes the type of several devices at once. Picking a new type fills in its
 * description, the allowed address range, a default address count and whether inversion is
 * offered. Update applies the type, inversion flag and address count to every device, then closes
 * the window with true. It is enabled only when a type is chosen and the resulting total stays
 * within ValidationParameterLimits.LimitDevices.
 */
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Calculator.Common.Enums;
using Calculator.Common.Enums.Extensions;
using Calculator.Common.Items;
using Calculator.Models;
using System.Collections.Generic;
using System.Linq;

namespace Calculator.ViewModels;

internal sealed partial class ChangeDeviceWindowViewModel : ViewModelBase
{
    [ObservableProperty]
    private int maxAddress;
    
    [ObservableProperty]
    private int minAddress;
    
    [ObservableProperty]
    private List<string> devicesNames;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(UpdateCommand))]
    private EDeviceType? newDeviceType;

    [ObservableProperty]
    private string deviceDescription;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(UpdateCommand))]
    private int usedAddress;

    [ObservableProperty]
    private bool hasInversion;

    [ObservableProperty]
    private bool isInverted;

    private List<Device> devices;

    /// <summary>
    /// Total addresses in use before the change, including those of the devices being edited.
    /// </summary>
    private int occupiedAddresses;

    public ChangeDeviceWindowViewModel(List<Device> devices, int occupiedAddresses)
    {
        this.devices = devices;
        this.occupiedAddresses = occupiedAddresses;

        this.devicesNames = this.devices.Select(device => device.NameString).ToList();
        this.deviceDescription = string.Empty;
    }

    [RelayCommand(CanExecute = nameof(CanUpdate))]
    private void Update(Window window)
    {
        if (!this.newDeviceType.HasValue)
            return;

        foreach (var device in this.devices)
        {
            // Existing children are dropped only when the new type cannot hold children.
            if (device.Children.Any() && !DeviceItem.DeviceItems[this.newDeviceType.Value].HasChildren)
                device.Children.Clear();

            // A requested inversion is kept only if the new type supports an inverse mode.
            device.IsInverted = this.IsInverted && DeviceItem.DeviceItems[this.newDeviceType.Value].HasInverseMode;
            device.Name = this.newDeviceType.Value;
            device.AddressesUsed = this.usedAddress;
        }

        window.Close(true);
    }

    private bool CanUpdate()
    {
        var sumAddresses = this.devices.Select(deviceElement => deviceElement.AddressesUsed).Sum();

        // Projected total is occupied minus the devices' current sum plus the new count times the
        // device count; e.g. 20 occupied, 3 devices using 2 each, new count 4 gives 20-6+12=26.
        return this.newDeviceType.HasValue && this.usedAddress * this.devices.Count - sumAddresses + this.occupiedAddresses <= ValidationParameterLimits.LimitDevices;
    }

    partial void OnNewDeviceTypeChanged(EDeviceType? value)
    {
        this.DeviceDescription = EnumHelper.GetDescriptionAttribute(this.NewDeviceType);
        // Types with addresses start at 1; types with no addresses get a 0..0 range.
        this.MinAddress = this.NewDeviceType.HasValue && DeviceItem.DeviceItems[this.NewDeviceType.Value].CountAddress > 0 ? 1 : 0;
        this.MaxAddress = this.NewDeviceType.HasValue ? DeviceItem.DeviceItems[this.NewDeviceType.Value].CountAddress : 0;
        // Resetting to the minimum also re-checks UpdateCommand through the property's change
        // notification.
        this.UsedAddress = this.MinAddress;
        this.HasInversion = this.NewDeviceType.HasValue && DeviceItem.DeviceItems[this.NewDeviceType.Value].HasInverseMode;
    }
}
