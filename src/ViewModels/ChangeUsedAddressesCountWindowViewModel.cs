/*
 * Backs a dialog that sets one address count on every selected device. The constructor computes
 * the addresses left over after excluding these devices. The largest allowed value is the smaller
 * of an even share of that remainder and the smallest per-type address capacity, and that value is
 * the initial choice. Each change to the chosen value updates a projected total, and the command
 * writes the value to all devices and closes with true.
 */
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Calculator.Common.Items;
using Calculator.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calculator.ViewModels;

internal sealed partial class ChangeUsedAddressesCountWindowViewModel : ViewModelBase
{
    [ObservableProperty]
    private int currentAddressCount;

    [ObservableProperty]
    private List<string> devicesNames;

    [ObservableProperty]
    private int maximumAddressesPerDeviceAvailable;

    [ObservableProperty]
    private int newAddressCount;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ChangeUsedAddressesCountCommand))]
    private int newAddressedUsedValue;

    private readonly int addressesAvailable;
    
    private readonly List<Device> devices;

    public ChangeUsedAddressesCountWindowViewModel(List<Device> devices, int currentAddressCount)
    {
        this.devices = devices;
        this.CurrentAddressCount = currentAddressCount;
        // Limit minus addresses used by everything except these devices; e.g. 30 in use with the
        // devices using 6 leaves the limit minus 24.
        this.addressesAvailable = ValidationParameterLimits.LimitDevices - (currentAddressCount - this.devices.Sum(device => device.AddressesUsed));
        this.GetMaxAddressesAllowed();
        this.NewAddressedUsedValue = this.MaximumAddressesPerDeviceAvailable;
        this.DevicesNames = this.devices.Select(device => device.NameString).ToList();
    }

    [RelayCommand(CanExecute = nameof(CanChangeAddressesUsed))]
    private void ChangeUsedAddressesCount(Window window)
    {
        foreach (var device in this.devices)
        {
            device.AddressesUsed = this.newAddressedUsedValue;
        }

        window.Close(true);
    }

    private void GetMaxAddressesAllowed()
    {
        // Min and the division by Count below need a non-empty device list.
        var minAddressesCount = this.devices.Select(device => device.DeviceItem.CountAddress).Min();
        // E.g. 10 available across 3 devices gives 3, capped to 2 if one type only has 2
        // addresses.
        this.MaximumAddressesPerDeviceAvailable = Math.Min(this.addressesAvailable / this.devices.Count, minAddressesCount);
    }

    private bool CanChangeAddressesUsed()
    {
        // All devices receive the same value, so the total for the group must fit the remainder.
        return this.newAddressedUsedValue * this.devices.Count <= this.addressesAvailable;
    }

    partial void OnNewAddressedUsedValueChanged(int oldValue, int newValue)
    {
        // Preview of the new total address count if the value were applied.
        this.NewAddressCount = this.CurrentAddressCount - this.devices.Sum(device => device.AddressesUsed) + this.NewAddressedUsedValue * this.devices.Count;
    }
}
