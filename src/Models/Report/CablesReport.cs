/*
 * Builds the flat list of cable rows for the report from every panel's channel trees. Each
 * channel's devices are walked depth first, and each device gives a row from the element before it
 * to itself. In a looped panel, each channel also gets a return row from the last device of the
 * first channel back to the channel's start name, using the panel's own line length and cable.
 * After a panel that has any device, a default row is added to separate it from the next panel.
 */
using System.Collections.Generic;
using System.Linq;
using Calculator.Assets.Languages;
using Calculator.Common.Enums;
using Calculator.Common.Enums.Extensions;
using Calculator.ViewModels;

namespace Calculator.Models.Report;

/// <summary>
/// Кабели
/// </summary>
internal sealed class CablesReport
{
    internal CablesReport(IEnumerable<PanelConfigurationViewModel> panels)
    {
        var cableList = new List<ReportCableData>();
        foreach (var panel in panels)
        {
            foreach (var channel in panel.Panel.Channels)
            {
                GetDeviceCables(GetPanelChannelReportName(panel.Panel.IsLoop, panel.Panel.Name, channel.Name), channel, ref cableList);
                if (panel.Panel.IsLoop && panel.Panel.Channels[0].Children.Count > 0)
                {
                    cableList.Add(new ReportCableData
                    {
                        Length = panel.Panel.LineLength,
                        CableParameters = panel.Panel.Cable.Name,
                        CableBrand = panel.Panel.Cable.Brand,
                        StartingDevice = panel.Panel.Channels[0].Children.Last().NameString,
                        EndingDevice = GetPanelChannelReportName(panel.Panel.IsLoop, panel.Panel.Name, channel.Name)
                    });
                }
            }

            if (panel.Panel.Channels.Any(channelItem => channelItem.Children.Count > 0))
            {
                cableList.Add(new ReportCableData());
            }
        }

        Cables = cableList;
    }

    public List<ReportCableData> Cables { get; set; }

    /// <summary>
    /// Start name: the loop label for a looped panel, otherwise the channel's name attribute, then
    /// a space and the panel name.
    /// </summary>
    private static string GetPanelChannelReportName(bool isLoop, string panelName, ELineName channelName) =>
        $"{(isLoop ? ResManager.IsLoop : channelName.GetNameAttribute())} {panelName}";

    private static void GetDeviceCables(string startingElementName, Base.PanelChild device, ref List<ReportCableData> cableList)
    {
        var previousElement = startingElementName;
        foreach (var childDevice in device.Children)
        {
            // Inside a branch (device is not a Channel), every ending name gets " (отв.)", and so
            // does every starting name except the first child's, which starts at the branch owner.
            cableList.Add(new ReportCableData
            {
                CableParameters = childDevice.Cable.Name,
                CableBrand = childDevice.Cable.Brand,
                Length = childDevice.LineLength,
                EndingDevice = $"{childDevice.NameString}{(device is Channel ? string.Empty : " (отв.)")}",
                StartingDevice = $"{previousElement}{(childDevice != device.Children.First() && device is not Channel ? " (отв.)" : string.Empty)}",
            });

            previousElement = childDevice.NameString;

            if (childDevice.HasChildren)
            {
                // A branch restarts the chain at its owning device; after it returns, the next
                // sibling still starts from this device.
                GetDeviceCables(childDevice.NameString, childDevice, ref cableList);
            }
        }
    }
}
