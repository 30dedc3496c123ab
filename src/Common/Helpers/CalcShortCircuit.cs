/*
 * Computes, for devices in a panel's device tree, the current drawn while a short circuit is being
 * isolated, stores each device's running cumulative value in ConsumptionFaultProtection (normal
 * mode) or ConsumptionFaultProtectionAlarm (alarm mode), and returns the panel total. The two Ring
 * methods walk the first channel's top-level devices and pick the segment between HasIKZ devices
 * whose load is smallest; that segment's load may be replaced by the bounding devices'
 * fault-protection current. Nested devices go through the ForChildren helpers, which call the Line
 * methods recursively. The running total is passed by ref through every call, so devices must be
 * visited in list order, and each sum is rounded to two decimals after every step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calculator.Common.Extensions;
using Calculator.Models;
using Calculator.Models.Base;

namespace Calculator.Common.Helpers
{
    /// <summary>
    /// Класс для расчета токов короткого замыкания
    /// </summary>
    internal static class CalcShortCircuit
    {
        /// <summary>
        /// Расчет Токов КЗ для бесшлейфовых панелей
        /// </summary>
        public static double CalcIShortCircuitRing(Panel panel)
        {
            // Running total accumulated in device order; each device is given the value reached
            // after adding itself and its subtree.
            double totalConsumptionIKZ = 0;

            // Positions of top-level devices whose DeviceItem.HasIKZ is set, collected from the
            // index ForEachM passes with each item.
            List<int> indexesIKZ = new List<int>();

            panel.Channels.First().Children.ForEachM((item, ind) =>
            {
                if (item.DeviceItem.HasIKZ) { indexesIKZ.Add(ind); }
            });

            // With no HasIKZ device nothing can be cut off: every top-level device gets 0 and the
            // result is 0, while nested devices are left untouched.
            if (!indexesIKZ.Any())
            {
                panel.Channels.First().Children.ForEachM(SetConsumptionFaultProtectionToZero);

                return totalConsumptionIKZ;
            }
            //Потребление для опроса самого большого числа ИКЗ, расчет от спада до спада
            var maxConsumptionIKZ = double.MaxValue;

            //Найденные ИКЗ попадающие в за разрез по спаду
            List<Device> itemsListIKZ = new List<Device>();
            // maxItemsListIKZ holds the HasIKZ device or devices that bound the chosen segment.
            // maxConsumptionIKZ starts at double.MaxValue, so the first segment always replaces it
            // and later ones only if strictly smaller; it ends as the minimum segment sum.
            List<Device> maxItemsListIKZ = new List<Device>();

            // True when the chosen segment draws less than its bounding devices' fault-protection
            // current; only then does the final loop replace that segment with those devices'
            // current.
            var isItemIKZMoreMax = false;

            if (indexesIKZ.Count > 1)
            {
                // Each pass takes the devices strictly between two consecutive HasIKZ positions,
                // e.g. indexes [0,3] give Take(3).Skip(1), i.e. positions 1 and 2. Adjacent
                // indexes such as [2,3] give an empty segment with sum 0, which beats any
                // non-empty one.
                for (int i = 1; i < indexesIKZ.Count; i++)
                {
                    int curIndex = indexesIKZ[i];

                    var children = panel.Channels.First().Children.Take(curIndex
                               ).Skip(indexesIKZ[i - 1] + 1).ToList();

                    // Strict less-than: on equal sums the earlier segment is kept.
                    if (children.Sum(it => it.DeviceItemNormalConsumption) < maxConsumptionIKZ)
                    {
                        maxConsumptionIKZ = children.Sum(it => it.DeviceItemNormalConsumption);

                        itemsListIKZ = children;

                        maxItemsListIKZ = new List<Device>(2)
                        {
                            panel.Channels.First().Children[indexesIKZ[i - 1]],
                            panel.Channels.First().Children[indexesIKZ[i]]
                        };

                        // Compared against the sum of both bounding devices'
                        // DeviceItem.ConsumptionFaultProtection, e.g. segment 5 against 5+5=10
                        // sets the flag. It is recomputed with each new minimum, so it always
                        // matches the final choice.
                        isItemIKZMoreMax = maxConsumptionIKZ < maxItemsListIKZ.Sum(it => it.DeviceItem.ConsumptionFaultProtection);
                    }
                }
            }
            else
            {
                // With a single HasIKZ device, the devices before it and after it are the two
                // candidate segments, and that device alone bounds them.
                maxItemsListIKZ = new List<Device>(1)
                {
                    panel.Channels.First().Children[indexesIKZ[0]]
                };

                var itemsTo = panel.Channels.First().Children.Take(indexesIKZ[0]).ToList();

                // The side with the smaller normal consumption is chosen, and on a tie the devices
                // before it. Example: before 7 and after 4 picks the after side.
                itemsListIKZ = itemsTo.Sum(it => it.DeviceItemNormalConsumption) > panel.Channels.First().Children.Skip(indexesIKZ[0] + 1).ToList().Sum(it => it.DeviceItemNormalConsumption)
                    ? panel.Channels.First().Children.Skip(indexesIKZ[0] + 1).ToList() : itemsTo;

                isItemIKZMoreMax = itemsListIKZ.Sum(item => item.DeviceItemNormalConsumption) < maxItemsListIKZ.Sum(it => it.DeviceItem.ConsumptionFaultProtection);
            }

            // Devices in the chosen segment add nothing and get 0. Bounding devices add their
            // normal plus fault-protection current. All others add normal consumption only.
            // Example: A(IKZ, normal 1, fp 5), B 2, C 3, D(IKZ, normal 1, fp 5), E 10. The segment
            // B,C sums to 5 < 10, so A=6, B=0, C=0, D=12, E=22, and the method returns 22.
            foreach (var device in panel.Channels.First().Children)
            {
                if (isItemIKZMoreMax)
                {
                    if (itemsListIKZ.Contains(device))
                    {
                        SetConsumptionFaultProtectionToZero(device);
                        continue;
                    }
                    if (maxItemsListIKZ.Contains(device))
                    {
                        totalConsumptionIKZ = Math.Round(totalConsumptionIKZ + device.DeviceItemNormalConsumption + device.DeviceItem.ConsumptionFaultProtection, 2);

                        // Passing false makes the nested walk run with isLast true, so the
                        // bounding device's children are summed even when none of them is a usable
                        // HasIKZ device.
                        CalcShortCircuitForChildren(device, ref totalConsumptionIKZ, false);

                        SetConsumptionFaultProtection(device, totalConsumptionIKZ);

                        continue;
                    }
                }

                // Ordinary path: the device's own normal consumption enters the total before its
                // subtree, so its stored value covers every earlier device, itself and its
                // children.
                totalConsumptionIKZ = Math.Round(totalConsumptionIKZ + device.DeviceItemNormalConsumption, 2);

                CalcShortCircuitForChildren(device, ref totalConsumptionIKZ);

                SetConsumptionFaultProtection(device, Math.Round(totalConsumptionIKZ ,2));
            }

            return totalConsumptionIKZ;
        }
        /// <summary>
        /// Расчет Токов КЗ тревоги транзитом для бесшлейфовых панелей
        /// </summary>
        public static double CalcIShortCircuitAlarmRing(Panel panel)
        {
            // Same algorithm as CalcIShortCircuitRing, but loads are DeviceItemConsumptionAlarm
            // and results go to ConsumptionFaultProtectionAlarm. The threshold and the current
            // added for bounding devices are still DeviceItem.ConsumptionFaultProtection.
            double totalConsumptionIKZAlarm = 0;

            List<int> indexesIKZ = new List<int>();

            panel.Channels.First().Children.ForEachM((item, ind) =>
            {
                if (item.DeviceItem.HasIKZ) { indexesIKZ.Add(ind); }
            });

            if (!indexesIKZ.Any())
            {
                panel.Channels.First().Children.ForEachM(SetConsumptionFaultAlarmProtectionToZero);

                return totalConsumptionIKZAlarm;
            }
            //Потребление для опроса самого большого числа ИКЗ, расчет от спада до спада
            var maxConsumptionIKZA = double.MaxValue;

            //Найденные ИКЗ попадающие в за разрез по спаду
            List<Device> itemsListIKZA = new List<Device>();
            List<Device> maxItemsListIKZ = new List<Device>();

            var isItemIKZAMoreMax = false;

            if (indexesIKZ.Count > 1)
            {
                for (int i = 1; i < indexesIKZ.Count; i++)
                {
                    int curIndex = indexesIKZ[i];

                    var children = panel.Channels.First().Children.Take(curIndex
                               ).Skip(indexesIKZ[i - 1] + 1).ToList();

                    if (children.Sum(it => it.DeviceItemConsumptionAlarm) < maxConsumptionIKZA)
                    {
                        maxConsumptionIKZA = children.Sum(it => it.DeviceItemConsumptionAlarm);

                        itemsListIKZA = children;

                        maxItemsListIKZ = new List<Device>(2)
                        {
                            panel.Channels.First().Children[indexesIKZ[i - 1]],
                            panel.Channels.First().Children[indexesIKZ[i]]
                        };

                        isItemIKZAMoreMax = maxConsumptionIKZA < maxItemsListIKZ.Sum(it => it.DeviceItem.ConsumptionFaultProtection);
                    }
                }
            }
            else
            {
                maxItemsListIKZ = new List<Device>(1)
                {
                    panel.Channels.First().Children[indexesIKZ[0]]
                };

                var itemsTo = panel.Channels.First().Children.Take(indexesIKZ[0]).ToList();

                // As in normal mode, the lighter side by alarm consumption is chosen, with ties
                // going to the devices before the HasIKZ device.
                itemsListIKZA = itemsTo.Sum(it => it.DeviceItemConsumptionAlarm) > panel.Channels.First().Children.Skip(indexesIKZ[0] + 1).ToList().Sum(it => it.DeviceItemConsumptionAlarm)
                    ? panel.Channels.First().Children.Skip(indexesIKZ[0] + 1).ToList() : itemsTo;

                isItemIKZAMoreMax = itemsListIKZA.Sum(item => item.DeviceItemConsumptionAlarm) < maxItemsListIKZ.Sum(it => it.DeviceItem.ConsumptionFaultProtection);
            }

            foreach (var device in panel.Channels.First().Children)
            {
                if (isItemIKZAMoreMax)
                {
                    if (itemsListIKZA.Contains(device))
                    {
                        SetConsumptionFaultAlarmProtectionToZero(device);
                        continue;
                    }
                    if (maxItemsListIKZ.Contains(device))
                    {
                        // Alarm load plus the non-alarm fault-protection current of the bounding
                        // device.
                        totalConsumptionIKZAlarm = Math.Round(totalConsumptionIKZAlarm + device.DeviceItemConsumptionAlarm + device.DeviceItem.ConsumptionFaultProtection, 2);

                        CalcShortCircuitAlarmForChildren(device, ref totalConsumptionIKZAlarm, false);

                        SetConsumptionFaultAlarmProtection(device, totalConsumptionIKZAlarm);

                        continue;
                    }
                }

                totalConsumptionIKZAlarm = Math.Round(totalConsumptionIKZAlarm + device.DeviceItemConsumptionAlarm, 2);

                CalcShortCircuitAlarmForChildren(device, ref totalConsumptionIKZAlarm);

                SetConsumptionFaultAlarmProtection(device, Math.Round(totalConsumptionIKZAlarm, 2));
            }

            return totalConsumptionIKZAlarm;
        }

        /// <summary>
        /// Walks a device's children in order, adding to the shared total and writing each child's
        /// cumulative value. Returns true only when there is no usable HasIKZ child and isLast is
        /// false; in that case the children are set to 0 and the caller adds the parent's
        /// fault-protection current in place of their load. Returns false after a full walk.
        /// </summary>
        internal static bool CalcIShortCircuitLine(PanelChild parent, ref double totalConsumptionIKZ, bool isLast = false)
        {
            var device = FindLastShortCircuit(parent);

            // When isLast is true, the walk runs even without a HasIKZ child; then no child equals
            // device and every child is summed normally.
            if (device == null && !isLast)
            {
                parent.Children.ForEachM(item =>
                {
                    item.ConsumptionFaultProtection = 0;
                });

                return true;
            }

            // Once set, every later sibling is treated as cut off: it gets 0 and adds nothing to
            // the total.
            var isContinue = false;

            foreach (var child in parent.Children)
            {
                if (isContinue)
                {
                    child.ConsumptionFaultProtection = 0;

                    continue;
                }

                if (child == device)
                {
                    int lastIndex = parent.Children.IndexOf(child);

                    var children = parent.Children.Skip(lastIndex + 1).ToList();

                    // sumChild is the normal load of the siblings after this device. sumChildMax
                    // is the load of its own children, or double.MaxValue when it has none or has
                    // a usable HasIKZ child.
                    var sumChild = children.Sum(it => it.DeviceItemNormalConsumption);

                    var sumChildMax = GetIChildren(child);

                    // Trailing siblings are cut off only if they exist and draw less than both the
                    // device's own children and its fault-protection current, which is added
                    // instead. Example: trailing load 3, own children 4, fp 5 gives zeroed
                    // siblings and adds 5.
                    if (children.Any() && sumChildMax > sumChild && child.DeviceItem.ConsumptionFaultProtection > sumChild)
                    {
                        isContinue = true;

                        totalConsumptionIKZ = Math.Round(totalConsumptionIKZ + child.DeviceItem.ConsumptionFaultProtection, 2);
                    }

                    totalConsumptionIKZ = Math.Round(totalConsumptionIKZ + child.DeviceItemNormalConsumption, 2);

                    // isChildMin is true when the device's own children are the lighter side;
                    // their sum is passed along so they can be replaced by its fault-protection
                    // current.
                    CalcShortCircuitForChildren(child, ref totalConsumptionIKZ, sumChildMax < sumChild, sumChildMax);

                    child.ConsumptionFaultProtection = Math.Round(totalConsumptionIKZ, 2);
                }
                else
                {
                    // Non-selected child: normal load, then its subtree, then its cumulative
                    // value.
                    totalConsumptionIKZ = Math.Round(totalConsumptionIKZ + child.DeviceItemNormalConsumption, 2);

                    CalcShortCircuitForChildren(child, ref totalConsumptionIKZ);

                    child.ConsumptionFaultProtection = Math.Round(totalConsumptionIKZ, 2);
                }
            }

            return false;
        }

        /// <summary>
        /// Alarm counterpart of CalcIShortCircuitLine: loads are DeviceItemConsumptionAlarm and
        /// results go to ConsumptionFaultProtectionAlarm, while the cut-off test and the added
        /// current use DeviceItem.ConsumptionFaultProtection.
        /// </summary>
        internal static bool CalcIShortCircuitAlarmLine(PanelChild parent, ref double totalConsumptionIKZA, bool isLast = false)
        {
            var device = FindLastShortCircuit(parent);

            if (device == null && !isLast)
            {
                parent.Children.ForEachM(item =>
                {
                    item.ConsumptionFaultProtectionAlarm = 0;
                });

                return true;
            }

            var isContinue = false;

            foreach (var child in parent.Children)
            {
                if (isContinue)
                {
                    child.ConsumptionFaultProtectionAlarm = 0;

                    continue;
                }

                if (child == device)
                {
                    int lastIndex = parent.Children.IndexOf(child);

                    var children = parent.Children.Skip(lastIndex + 1).ToList();

                    var sumChild = children.Sum(it => it.DeviceItemConsumptionAlarm);

                    var sumChildMax = GetIAlarmChildren(child);

                    if (children.Any() && sumChildMax > sumChild && child.DeviceItem.ConsumptionFaultProtection > sumChild)
                    {
                        isContinue = true;

                        totalConsumptionIKZA = Math.Round(totalConsumptionIKZA + child.DeviceItem.ConsumptionFaultProtection, 2);
                    }

                    totalConsumptionIKZA = Math.Round(totalConsumptionIKZA + child.DeviceItemConsumptionAlarm, 2);

                    CalcShortCircuitAlarmForChildren(child, ref totalConsumptionIKZA, sumChildMax < sumChild, sumChildMax);

                    child.ConsumptionFaultProtectionAlarm = Math.Round(totalConsumptionIKZA, 2);
                }
                else
                {
                    totalConsumptionIKZA = Math.Round(totalConsumptionIKZA + child.DeviceItemConsumptionAlarm, 2);

                    CalcShortCircuitAlarmForChildren(child, ref totalConsumptionIKZA);

                    child.ConsumptionFaultProtectionAlarm = Math.Round(totalConsumptionIKZA, 2);
                }
            }

            return false;
        }

        /// <summary>
        /// Adds a device's subtree to the total. If isChildMin is true and sumChild is below the
        /// device's fault-protection current, its direct children are zeroed and that current is
        /// added in their place. Otherwise the children are walked by CalcIShortCircuitLine, and
        /// the current is added only when that walk returns true.
        /// </summary>
        private static void CalcShortCircuitForChildren(Device device, ref double totalConsumptionIKZ, bool? isChildMin = null, double sumChild = 0)
        {
            // A leaf adds nothing beyond the caller's own contribution.
            if (!device.Children.Any()) { return; }

            if (isChildMin == true && sumChild < device.DeviceItem.ConsumptionFaultProtection)
            {
                device.Children.ForEachM(item =>
                {
                    item.ConsumptionFaultProtection = 0;
                });
            }
            else
            {
                // The passed sum is discarded and recomputed. isLast is true for bounding devices
                // (isChildMin false) or when the children draw more than the fault-protection
                // current. Example: children 8 and fp 5 means walk and sum. Children 3, fp 5 and
                // no usable HasIKZ child means zero them and add 5.
                sumChild = GetIChildren(device);

                if (!CalcIShortCircuitLine(device, ref totalConsumptionIKZ, isChildMin == false || sumChild > device.DeviceItem.ConsumptionFaultProtection)) { return; }
            }

            // Reached only when the children were zeroed; the device's fault-protection current
            // stands in for their load.
            totalConsumptionIKZ = Math.Round(totalConsumptionIKZ + device.DeviceItem.ConsumptionFaultProtection, 2);
        }

        /// <summary>
        /// double.MaxValue is a sentinel that never compares as smaller than a real sum, so
        /// children that are absent or contain a usable HasIKZ device are never chosen as the side
        /// to cut off.
        /// </summary>
        private static double GetIChildren(PanelChild parent)
        {
            if (!parent.Children.Any() || FindLastShortCircuit(parent) != null) { return double.MaxValue; }

            return parent.Children.Sum(item => item.DeviceItemNormalConsumption);
        }

        /// <summary>
        /// Alarm counterpart of CalcShortCircuitForChildren, with the same branching on
        /// DeviceItem.ConsumptionFaultProtection.
        /// </summary>
        private static void CalcShortCircuitAlarmForChildren(Device device, ref double totalConsumptionIKZA, bool? isChildMin = null, double sumChild = 0)
        {
            if (!device.Children.Any()) { return; }

            if (isChildMin == true && sumChild < device.DeviceItem.ConsumptionFaultProtection)
            {
                device.Children.ForEachM(item =>
                {
                    item.ConsumptionFaultProtectionAlarm = 0;
                });
            }
            else
            {
                sumChild = GetIAlarmChildren(device);

                if (!CalcIShortCircuitAlarmLine(device, ref totalConsumptionIKZA, isChildMin == false || sumChild > device.DeviceItem.ConsumptionFaultProtection)) { return; }
            }

            totalConsumptionIKZA = Math.Round(totalConsumptionIKZA + device.DeviceItem.ConsumptionFaultProtection, 2);
        }

        /// <summary>
        /// Same sentinel rule as GetIChildren, summing alarm consumption instead.
        /// </summary>
        private static double GetIAlarmChildren(PanelChild parent)
        {
            if (!parent.Children.Any() || FindLastShortCircuit(parent) != null) { return double.MaxValue; }

            return parent.Children.Sum(item => item.DeviceItemConsumptionAlarm);
        }

        /// <summary>
        /// Used as a ForEachM callback; it zeroes only the given device, not its children.
        /// </summary>
        private static void SetConsumptionFaultProtectionToZero(Device device)
        {
            SetConsumptionFaultProtection(device, 0);
        }

        private static void SetConsumptionFaultAlarmProtectionToZero(Device device)
        {
            SetConsumptionFaultAlarmProtection(device, 0);
        }

        /// <summary>
        /// Rounds again with Math.Round's default midpoint-to-even rule, so the stored value has at
        /// most two decimals whatever the caller passed.
        /// </summary>
        private static void SetConsumptionFaultProtection(Device device, double consumptionFaultProtectionI)
        {
            device.ConsumptionFaultProtection = Math.Round(consumptionFaultProtectionI, 2);
        }

        private static void SetConsumptionFaultAlarmProtection(Device device, double consumptionFaultProtectionIAlarm)
        {
            device.ConsumptionFaultProtectionAlarm = Math.Round(consumptionFaultProtectionIAlarm, 2);
        }

        /// <summary>
        /// Returns the last child with HasIKZ. If that child is the final one in the list and has
        /// no children of its own, the previous HasIKZ child is returned instead, or null if there
        /// is none. Example: [X(IKZ), Y, Z(IKZ, no children)] returns X.
        /// </summary>
        private static Device? FindLastShortCircuit(PanelChild parent)
        {
            Device? lastIKZDevice = parent.Children.LastOrDefault(item => item.DeviceItem.HasIKZ);

            //Проверка, что ИКЗ последний и в ИКЗ ничего не воткнуто,
            //Если да проверяем предыдущий(идем назад до тех пор, пока ИКЗ не сработает)
            if (lastIKZDevice != null && parent.Children.IndexOf(lastIKZDevice) == parent.Children.Count - 1 && !lastIKZDevice.Children.Any())
            {
                // Take stops before the trailing device, so only earlier siblings are searched.
                lastIKZDevice = parent.Children.Take(parent.Children.IndexOf(lastIKZDevice)).LastOrDefault(it => it.DeviceItem.HasIKZ);
            }

            return lastIKZDevice;
        }
    }
}
