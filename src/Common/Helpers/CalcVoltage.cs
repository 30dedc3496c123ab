/*
 * Computes the voltage drop at each device of a line from cable resistance and the current still
 * flowing past each device. It writes Voltage and VoltageAlarm onto every device it visits and
 * raises the caller's ref maxima. The walk starts from a caller-given current in milliamperes. At
 * each device it adds current/1000 times (TotalResistance plus ResistanceFaultProtection) to the
 * running drop, then subtracts that device's own load, so later devices carry less current.
 * UpdateVoltageChildren removes a whole branch's current from the trunk and walks the children
 * from a copy of the drop.
 */
using Calculator.Models;
using System;
using System.Linq;

namespace Calculator.Common.Helpers
{
    internal static class CalcVoltage
    {
        /// <summary>
        /// Loop version: decides which end of the first channel feeds the devices, then walks
        /// forward like CalcVoltageLine or backward from the last device.
        /// </summary>
        public static void CalcVoltageRing(Panel panel, ref double voltage, ref double voltageAlarm, double consumption, double consumptionAlarm)
        {
            double res = 0;
            double resAlarm = 0;

            var basisResistance = panel.TotalResistance;

            // Only the first channel is read, and First requires the panel to have at least one
            // channel.
            var firstChannel = panel.Channels.First();
            var firstDevice = firstChannel.Children.FirstOrDefault();
            // An empty ring leaves every output untouched, including the ref maxima.
            if (firstDevice is null)
            {
                return;
            }

            // Direction test, for example with the first device at 2 Ω + 0.5 and the panel at 1.5
            // Ω with a last-device protection of 0.5: 2.5 ≥ 2.0 chooses the forward walk; a
            // smaller left side chooses the backward one.
            if (firstDevice.TotalResistance + firstDevice.DeviceItem.ResistanceFaultProtection >=
                basisResistance + firstChannel.Children.Last().DeviceItem.ResistanceFaultProtection)
            {
                foreach (Device device in firstChannel.Children)
                {
                    if (!device.Children.Any())
                    {
                        UpdateVoltage(device, ref res, ref resAlarm, ref consumption, ref consumptionAlarm, ref voltage, ref voltageAlarm);
                    }
                    else
                    {
                        UpdateVoltageChildren(device, ref res, ref resAlarm, ref consumption, ref consumptionAlarm, ref voltage, ref voltageAlarm);
                    }
                }
            }
            else
            {
                for (int i = firstChannel.Children.Count - 1; i >= 0; i--)
                {
                    var device = firstChannel.Children[i];
                    // Walking backward, the cable charged to device i is the one stored on its
                    // neighbour i+1. The last device instead takes the panel's TotalResistance.
                    // Each side adds the device's own ResistanceFaultProtection.
                    var resistance = i == firstChannel.Children.Count - 1 ?
                        basisResistance + device.DeviceItem.ResistanceFaultProtection :
                        firstChannel.Children[i + 1].TotalResistance + device.DeviceItem.ResistanceFaultProtection;

                    // The drop to a branching device uses the full current. Its branch current and
                    // own load then leave the trunk, and the children walk on the copies tempRes
                    // and tempResAlarm, so their drops never feed back into res.
                    if (device.Children.Any())
                    {
                        res += (consumption / 1000) * resistance;
                        resAlarm += (consumptionAlarm / 1000) * resistance;

                        var localConsumption = Math.Round(BranchConsumption(device, item => item.DeviceItemNormalConsumption), 2);
                        var localConsumptionAlarm = Math.Round(BranchConsumption(device, item => item.DeviceItemConsumptionAlarm), 2);

                        consumption = Math.Round(consumption - localConsumption - device.DeviceItemNormalConsumption, 2);
                        consumptionAlarm = Math.Round((consumptionAlarm - localConsumptionAlarm - device.DeviceItemConsumptionAlarm), 2);

                        var tempRes = res;
                        var tempResAlarm = resAlarm;
                        foreach (Device child in device.Children)
                        {
                            if (child.Children.Any())
                            {
                                UpdateVoltageChildren(child, ref tempRes, ref tempResAlarm, ref localConsumption, ref localConsumptionAlarm, ref voltage, ref voltageAlarm);
                            }
                            else
                            {
                                UpdateVoltage(child, ref tempRes, ref tempResAlarm, ref localConsumption, ref localConsumptionAlarm, ref voltage, ref voltageAlarm);
                            }
                        }
                    }
                    else
                    {
                        res += (consumption / 1000) * resistance;
                        resAlarm += (consumptionAlarm / 1000) * resistance;
                        consumption = Math.Round(consumption - device.DeviceItemNormalConsumption, 2);
                        consumptionAlarm = Math.Round(consumptionAlarm - device.DeviceItemConsumptionAlarm, 2);
                    }

                    // Stored drops are rounded to three places, but res keeps full precision for
                    // later devices, and the maxima are raised with unrounded values.
                    device.Voltage = Math.Round(res, 3);
                    device.VoltageAlarm = Math.Round(resAlarm, 3);
                    if (voltage < res) voltage = res;
                    if (voltageAlarm < resAlarm) voltageAlarm = resAlarm;
                }
            }
        }

        /// <summary>
        /// Straight line: walks the channel's top-level devices in order, starting from a zero
        /// drop. The currents are by-value parameters here, so the caller's totals stay unchanged.
        /// </summary>
        public static void CalcVoltageLine(Channel channel, ref double voltage, ref double voltageAlarm, double consumption, double consumptionAlarm)
        {
            double res = 0;
            double resAlarm = 0;

            foreach (Device device in channel.Children)
            {
                if (!device.Children.Any())
                {
                    UpdateVoltage(device, ref res, ref resAlarm, ref consumption, ref consumptionAlarm, ref voltage, ref voltageAlarm);
                }
                else
                {
                    UpdateVoltageChildren(device, ref res, ref resAlarm, ref consumption, ref consumptionAlarm, ref voltage, ref voltageAlarm);
                }
            }
        }

        private static void UpdateVoltageChildren(Device device, ref double voltage, ref double voltageAlarm, ref double consumption, ref double consumptionAlarm, ref double maxVoltage, ref double maxVoltageAlarm)
        {
            voltage += (consumption / 1000) * (device.TotalResistance + device.DeviceItem.ResistanceFaultProtection);
            voltageAlarm += (consumptionAlarm / 1000) * (device.TotalResistance + device.DeviceItem.ResistanceFaultProtection);

            // Example: with 100 mA over 2 Ω, children loads of 10 and 5, and an own load of 3, the
            // drop rises by 0.2 V, localConsumption is 15, and the trunk keeps 100 − 15 − 3 = 82
            // mA.
            var localConsumption = Math.Round(BranchConsumption(device, item => item.DeviceItemNormalConsumption), 2);
            var localConsumptionAlarm = Math.Round(BranchConsumption(device, item => item.DeviceItemConsumptionAlarm), 2);

            consumption = Math.Round(consumption - localConsumption - device.DeviceItemNormalConsumption, 2);
            consumptionAlarm = Math.Round(consumptionAlarm - localConsumptionAlarm - device.DeviceItemConsumptionAlarm, 2);

            double tempVoltage = voltage;
            double tempVoltageAlarm = voltageAlarm;
            // The children share localConsumption as their running current, and it shrinks as each
            // child subtracts its own load.
            foreach (Device child in device.Children)
            {
                if (child.Children.Any())
                {
                    UpdateVoltageChildren(child, ref tempVoltage, ref tempVoltageAlarm, ref localConsumption, ref localConsumptionAlarm, ref maxVoltage, ref maxVoltageAlarm);
                }
                else
                {
                    UpdateVoltage(child, ref tempVoltage, ref tempVoltageAlarm, ref localConsumption, ref localConsumptionAlarm, ref maxVoltage, ref maxVoltageAlarm);
                }
            }
            // The branching device records the drop to itself, taken before its children were
            // walked.
            device.Voltage = Math.Round(voltage, 3);
            device.VoltageAlarm = Math.Round(voltageAlarm, 3);
            if (maxVoltage < voltage) maxVoltage = voltage;
            if (maxVoltageAlarm < voltageAlarm) maxVoltageAlarm = voltageAlarm;
        }

        /// <summary>
        /// Current of a branch, its sub-branches included.
        /// </summary>
        private static double BranchConsumption(Device device, Func<Device, double> consumption)
            => device.Children.Sum(child => consumption(child) + BranchConsumption(child, consumption));

        /// <summary>
        /// Leaf step. For example, 50 mA over 2 Ω + 0.5 adds 0.05 × 2.5 = 0.125 V, and a 4 mA
        /// device leaves 46 mA for the next one. Currents are rounded to two places after each
        /// subtraction and may go negative if the loads exceed the given total.
        /// </summary>
        private static void UpdateVoltage(Device device, ref double voltage, ref double voltageAlarm, ref double consumption, ref double consumptionAlarm, ref double maxVoltage, ref double maxVoltageAlarm)
        {
            voltage += (consumption / 1000) * (device.TotalResistance + device.DeviceItem.ResistanceFaultProtection);
            voltageAlarm += (consumptionAlarm / 1000) * (device.TotalResistance + device.DeviceItem.ResistanceFaultProtection);
            consumption = Math.Round(consumption - device.DeviceItemNormalConsumption, 2);
            consumptionAlarm = Math.Round(consumptionAlarm - device.DeviceItemConsumptionAlarm, 2);
            device.Voltage = Math.Round(voltage, 3);
            device.VoltageAlarm = Math.Round(voltageAlarm, 3);
            if (maxVoltage < voltage) maxVoltage = voltage;
            if (maxVoltageAlarm < voltageAlarm) maxVoltageAlarm = voltageAlarm;
        }
    }
}
