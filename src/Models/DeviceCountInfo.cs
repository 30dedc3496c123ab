/*
 * Observable pair of a device type and its count; Name and FullName are read from the type's enum
 * attributes on every access.
 */
using Calculator.Common.Enums;
using Calculator.Common.Enums.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Calculator.Models
{
    internal sealed partial class DeviceCountInfo : ObservableObject
    {
        [ObservableProperty]
        private EDeviceType type;
        [ObservableProperty]
        private int amount;
        public string Name => Type.GetNameAttribute();
        public string FullName => Type.GetDescriptionAttribute();
    }
}
