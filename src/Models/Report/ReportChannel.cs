using System.Collections.Generic;
using System.Linq;

namespace Calculator.Models.Report;

/// <summary>
/// Шлейф для отчета
/// </summary>
internal sealed class ReportChannel
{
    public ReportChannel(Channel channel)
    {
        Name = channel.NameString;
        // One ReportDevice for each entry of AllDevice, in the same order. ReportDevice sets Level
        // 1 for devices on a branch.
        Devices = channel.AllDevice.Select(item => new ReportDevice(item)).ToList();
    }

    /// <summary>
    /// Наименование
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Устройства
    /// </summary>
    public List<ReportDevice> Devices { get; set; }
}
