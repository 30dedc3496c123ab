/*
 * Takes a snapshot of one device's computed values as a flat row for the device report. Every
 * value is read once, in the constructor.
 */
using System.Globalization;

namespace Calculator.Models.Report;

/// <summary>
/// Устройство для отчета
/// </summary>
internal sealed class ReportDevice
{
    public ReportDevice(Device device)
    {
        // Level is 1 when the device's root element is another Device, that is, in a branch, and 0
        // otherwise, including when the root is null.
        Level = device.SublineRootElement is Device ? 1 : 0;
        Name = device.NameString;
        AlternationCount = device.AlternationCount;
        LineLength = device.LineLength;
        CableDevice = device.Cable;
        Consumption = device.Consumption;
        ConsumptionAlarm = device.ConsumptionAlarm;
        ConsumptionFaultProtection = device.ConsumptionFaultProtection;
        ConsumptionFaultProtectionAlarm = device.ConsumptionFaultProtectionAlarm;
        // The per-unit consumption figures are turned into strings with the invariant culture, so
        // the decimal separator is always a dot; e.g. 0.5 gives "0.5".
        DeviceConsumption = device.DeviceItemNormalConsumption.ToString(CultureInfo.InvariantCulture);
        DeviceConsumptionAlarm = device.DeviceItemConsumptionAlarm.ToString(CultureInfo.InvariantCulture);
        // A fault-protection consumption of zero or less shows as "-" instead of a number; e.g. 0
        // gives "-" and 1.2 gives "1.2".
        DeviceConsumptionFaultProtection = device.DeviceItem.ConsumptionFaultProtection > 0 ? device.DeviceItem.ConsumptionFaultProtection.ToString(CultureInfo.InvariantCulture) : "-";
        TotalLength = device.TotalLength;
        FullLineResistance = device.FullLineResistance;
        TotalResistance = device.TotalResistance;
        AddressesUsed = device.AddressesUsed;
        Voltage = device.Voltage;
        VoltageAlarm = device.VoltageAlarm;
    }

    #region Properties

    public int Level { get; set; }

    public string Name { get; set; }

    public int AlternationCount { get; set; }

    public double LineLength { get; set; }

    public Cable CableDevice { get; set; }

    public double Consumption { get; set; }

    public double ConsumptionAlarm { get; set; }

    public double ConsumptionFaultProtection { get; set; }

    public double ConsumptionFaultProtectionAlarm { get; set; }

    public string DeviceConsumption { get; set; }

    public string DeviceConsumptionAlarm { get; set; }

    public string DeviceConsumptionFaultProtection { get; set; }

    public double TotalLength { get; set; }

    public double FullLineResistance { get; set; }

    public double TotalResistance { get; set; }

    public int AddressesUsed { get; set; }

    public double Voltage { get; set; }

    public double VoltageAlarm { get; set; }

    #endregion
}
