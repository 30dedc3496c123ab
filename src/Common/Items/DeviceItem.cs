/*
 * Keeps a fixed table of per-device figures keyed by EDeviceType and offers it in two forms: the
 * dictionary itself, for looking up numbers and flags, and a projected sequence of type, name and
 * description for each entry. The static initializer builds every entry once, when the class is
 * first used. Nothing in the class recomputes or checks the figures afterwards. All readers share
 * the same DeviceItem instances, so a change to an entry or to the dictionary shows up in every
 * later lookup and in every later walk of the projected sequence.
 */
using Calculator.Common.Enums;
using Calculator.Common.Enums.Extensions;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Calculator.Common.Items;

/// <summary>
/// One record of device figures. It has no constructor logic and no checks. Each property is a
/// plain auto-property, so a figure that a table entry leaves out reads as 0 or false. Nothing
/// stops a value from being negative or from disagreeing with the flags.
/// </summary>
public sealed class DeviceItem
{
    /// <summary>
    /// This is the base consumption figure. In every table entry it equals ConsumptionAlarm except
    /// in two: AM_NO (1.2 against 7.0) and AMZ_NO (3.2 against 11.0). LMP_1 is the only entry where
    /// it is 0.
    /// </summary>
    public double Consumption { get; set; }

    /// <summary>
    /// Code that needs the alarm figure must read this property and not reuse Consumption. For
    /// AM_NO this value is 7.0, about 5.8 times its 1.2 base figure, and for AMZ_NO it is 11.0
    /// against 3.2.
    /// </summary>
    public double ConsumptionAlarm { get; set; }

    /// <summary>
    /// Only entries with HasIKZ true set this figure. Most of them use 2.0, while EridanIZOExT and
    /// EridanIZOExP use 7.8. MC, EridanIPRISO and EridanUDPISO have HasIKZ true but leave this out,
    /// so for them it reads 0. A flag of true therefore does not promise a non-zero value here.
    /// </summary>
    public double ConsumptionFaultProtection { get; set; }

    /// <summary>
    /// This is the number of addresses the entry takes. It is 0 for ISO_FP, ISO_FP_T, LMP_1,
    /// EridanIZOExT and EridanIZOExP, and it goes up to 10 for EridanDisplayBoardI, SHUK and
    /// SHUK_ISO. For example, two AMC_44 entries (8 each) plus one PS (5) add up to 21.
    /// </summary>
    public int CountAddress { get; set; }

    /// <summary>
    /// Only ISO_FP_T and EridanIZOExT set this to true. EridanIZOExT and EridanIZOExP are the same
    /// in every other figure, so this flag alone tells those two entries apart.
    /// </summary>
    public bool HasChildren { get; set; }

    /// <summary>
    /// This is true for MC, IPR_SHA, UDP_SHA, ISO_FP, ISO_FP_T, EridanIZOExT, EridanIZOExP and
    /// every entry whose key ends in ISO. SHUK sets false explicitly, which is the same as leaving
    /// it out.
    /// </summary>
    public bool HasIKZ { get; set; }

    /// <summary>
    /// Only AM_NO, AM_NC, AMZ_NC and AMZ_NO set this to true. Every other entry reads false by
    /// default.
    /// </summary>
    public bool HasInverseMode { get; set; }

    /// <summary>
    /// Values are 0.1, or 0.2 for EridanIPRISO, EridanUDPISO, EridanIZOExT and EridanIZOExP, and
    /// entries that omit it read 0. IPDL_SHA has 0.1 while its HasIKZ is false, so this figure
    /// cannot be derived from that flag.
    /// </summary>
    public double ResistanceFaultProtection { get; set; }

    /// <summary>
    /// The readonly keyword fixes only the field reference. Entries can still be added, replaced or
    /// removed, and the public setters let callers change the shared figures. The initializer uses
    /// indexer assignment, so a key written twice would keep its last value silently instead of
    /// throwing. Reading an EDeviceType that has no entry through the indexer throws
    /// KeyNotFoundException, while TryGetValue returns false for it instead.
    /// </summary>
    public static readonly Dictionary<EDeviceType, DeviceItem> DeviceItems = new()
    {
        [EDeviceType.MC] = new DeviceItem()
        {
            Consumption = 20.0,
            ConsumptionAlarm = 20.0,
            CountAddress = 1,
            HasChildren = false,
            HasIKZ = true,
            ResistanceFaultProtection = 0.1
        },
        [EDeviceType.IPD_SHA] = new DeviceItem()
        {
            Consumption = 0.3,
            ConsumptionAlarm = 0.3,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.IPD_SHA_ISO] = new DeviceItem()
        {
            Consumption = 0.4,
            ConsumptionAlarm = 0.4,
            CountAddress = 1,
            HasChildren = false,
            HasIKZ = true,
            ConsumptionFaultProtection = 2.0,
            ResistanceFaultProtection = 0.1
        },
        [EDeviceType.IPT_SHA] = new DeviceItem()
        {
            Consumption = 0.3,
            ConsumptionAlarm = 0.3,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.IPT_SHA_ISO] = new DeviceItem()
        {
            Consumption = 0.4,
            ConsumptionAlarm = 0.4,
            CountAddress = 1,
            HasChildren = false,
            HasIKZ = true,
            ConsumptionFaultProtection = 2.0,
            ResistanceFaultProtection = 0.1
        },
        [EDeviceType.IPDL_SHA] = new DeviceItem()
        {
            Consumption = 1.0,
            ConsumptionAlarm = 1.0,
            CountAddress = 1,
            HasChildren = false,
            ResistanceFaultProtection = 0.1
        },
        [EDeviceType.IPDL_SHA_ISO] = new DeviceItem()
        {
            Consumption = 1.0,
            ConsumptionAlarm = 1.0,
            CountAddress = 1,
            HasChildren = false,
            HasIKZ = true,
            ConsumptionFaultProtection = 2.0,
            ResistanceFaultProtection = 0.1
        },
        [EDeviceType.IPDA_SHA] = new DeviceItem()
        {
            Consumption = 1.0,
            ConsumptionAlarm = 1.0,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.IPDA_SHA_ISO] = new DeviceItem()
        {
            Consumption = 1.0,
            ConsumptionAlarm = 1.0,
            CountAddress = 1,
            HasChildren = false,
            HasIKZ = true,
            ConsumptionFaultProtection = 2.0,
            ResistanceFaultProtection = 0.1
        },
        [EDeviceType.IPR_SHA] = new DeviceItem()
        {
            Consumption = 1.5,
            ConsumptionAlarm = 1.5,
            CountAddress = 1,
            HasChildren = false,
            HasIKZ = true,
            ConsumptionFaultProtection = 2.0,
            ResistanceFaultProtection = 0.1
        },
        [EDeviceType.UDP_SHA] = new DeviceItem()
        {
            Consumption = 1.5,
            ConsumptionAlarm = 1.5,
            CountAddress = 1,
            HasChildren = false,
            HasIKZ = true,
            ConsumptionFaultProtection = 2.0,
            ResistanceFaultProtection = 0.1
        },
        [EDeviceType.AM_NO] = new DeviceItem()
        {
            Consumption = 1.200,
            ConsumptionAlarm = 7.0,
            CountAddress = 1,
            HasChildren = false,
            HasInverseMode = true
        },
        [EDeviceType.AM_NC] = new DeviceItem()
        {
            Consumption = 2.0,
            ConsumptionAlarm = 2.0,
            CountAddress = 1,
            HasChildren = false,
            HasInverseMode = true
        },
        [EDeviceType.ISO_FP] = new DeviceItem()
        {
            Consumption = 0.15,
            ConsumptionAlarm = 0.15,
            CountAddress = 0,
            HasChildren = false,
            HasIKZ = true,
            ConsumptionFaultProtection = 2.0,
            ResistanceFaultProtection = 0.1
        },
        [EDeviceType.ISO_FP_T] = new DeviceItem()
        {
            Consumption = 0.200,
            ConsumptionAlarm = 0.200,
            CountAddress = 0,
            HasChildren = true,
            HasIKZ = true,
            ConsumptionFaultProtection = 2.000,
            ResistanceFaultProtection = 0.1
        },
        [EDeviceType.AVO_5] = new DeviceItem()
        {
            Consumption = 5.000,
            ConsumptionAlarm = 5.000,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.AVO_10] = new DeviceItem()
        {
            Consumption = 10.000,
            ConsumptionAlarm = 10.000,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.AMZ_NC] = new DeviceItem()
        {
            Consumption = 4.000,
            ConsumptionAlarm = 4.000,
            CountAddress = 1,
            HasChildren = false,
            HasInverseMode = true
        },
        [EDeviceType.AMZ_NO] = new DeviceItem()
        {
            Consumption = 3.2,
            ConsumptionAlarm = 11.000,
            CountAddress = 1,
            HasChildren = false,
            HasInverseMode = true
        },
        [EDeviceType.AMC_PS] = new DeviceItem()
        {
            Consumption = 2.000,
            ConsumptionAlarm = 2.000,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.AMC_Line] = new DeviceItem()
        {
            Consumption = 22.000,
            ConsumptionAlarm = 22.000,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.AMR] = new DeviceItem()
        {
            Consumption = 1.5,
            ConsumptionAlarm = 1.5,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.AMK] = new DeviceItem()
        {
            Consumption = 1.5,
            ConsumptionAlarm = 1.5,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.AMS] = new DeviceItem()
        {
            Consumption = 2.000,
            ConsumptionAlarm = 2.000,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.AMC_44] = new DeviceItem()
        {
            Consumption = 1.50,
            ConsumptionAlarm = 1.50,
            CountAddress = 8,
            HasChildren = false
        },
        [EDeviceType.AMC_44_ISO] = new DeviceItem()
        {
            Consumption = 1.50,
            ConsumptionAlarm = 1.50,
            CountAddress = 8,
            HasChildren = false,
            HasIKZ = true,
            ConsumptionFaultProtection = 2.0,
            ResistanceFaultProtection = 0.1
        },
        [EDeviceType.AMC_42] = new DeviceItem()
        {
            Consumption = 7.000,
            ConsumptionAlarm = 7.000,
            CountAddress = 6,
            HasChildren = false
        },
        [EDeviceType.AMC_42_ISO] = new DeviceItem()
        {
            Consumption = 7.000,
            ConsumptionAlarm = 7.000,
            CountAddress = 6,
            HasChildren = false,
            HasIKZ = true,
            ConsumptionFaultProtection = 2.0,
            ResistanceFaultProtection = 0.1
        },
        [EDeviceType.AMR_4] = new DeviceItem()
        {
            Consumption = 7.000,
            ConsumptionAlarm = 7.000,
            CountAddress = 4,
            HasChildren = false
        },
        [EDeviceType.AMR_4_ISO] = new DeviceItem()
        {
            Consumption = 7.000,
            ConsumptionAlarm = 7.000,
            CountAddress = 4,
            HasChildren = false,
            HasIKZ = true,
            ConsumptionFaultProtection = 2.0,
            ResistanceFaultProtection = 0.1
        },
        [EDeviceType.AMZ_8] = new DeviceItem()
        {
            Consumption = 7.000,
            ConsumptionAlarm = 7.000,
            CountAddress = 8,
            HasChildren = false
        },
        [EDeviceType.AMZ_8_ISO] = new DeviceItem()
        {
            Consumption = 7.000,
            ConsumptionAlarm = 7.000,
            CountAddress = 8,
            HasChildren = false,
            HasIKZ = true,
            ConsumptionFaultProtection = 2.0,
            ResistanceFaultProtection = 0.1
        },
        [EDeviceType.PS] = new DeviceItem()
        {
            Consumption = 1.500,
            ConsumptionAlarm = 1.500,
            CountAddress = 5,
            HasChildren = false
        },
        [EDeviceType.AM_PC] = new DeviceItem()
        {
            Consumption = 1.500,
            ConsumptionAlarm = 1.500,
            CountAddress = 3,
            HasChildren = false
        },
        [EDeviceType.LMP_1] = new DeviceItem()
        {
            Consumption = 0.000,
            ConsumptionAlarm = 0.000,
            CountAddress = 0,
            HasChildren = false
        },
        [EDeviceType.EridanIPR] = new DeviceItem()
        {
            Consumption = 1.000,
            ConsumptionAlarm = 1.000,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.EridanIPRISO] = new DeviceItem()
        {
            Consumption = 2.000,
            ConsumptionAlarm = 2.000,
            CountAddress = 1,
            HasChildren = false,
            HasIKZ = true,
            ResistanceFaultProtection = 0.2
        },
        [EDeviceType.EridanUDP] = new DeviceItem()
        {
            Consumption = 1.000,
            ConsumptionAlarm = 1.000,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.EridanUDPISO] = new DeviceItem()
        {
            Consumption = 2.000,
            ConsumptionAlarm = 2.000,
            CountAddress = 1,
            HasChildren = false,
            HasIKZ = true,
            ResistanceFaultProtection = 0.2
        },
        [EDeviceType.EridanSMK] = new DeviceItem()
        {
            Consumption = 1.000,
            ConsumptionAlarm = 1.000,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.EridanIPTEx] = new DeviceItem()
        {
            Consumption = 1.000,
            ConsumptionAlarm = 1.000,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.EridanIK] = new DeviceItem()
        {
            Consumption = 2.000,
            ConsumptionAlarm = 2.000,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.EridanIKUF] = new DeviceItem()
        {
            Consumption = 2.000,
            ConsumptionAlarm = 2.000,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.EridanOOPZ] = new DeviceItem()
        {
            Consumption = 2.000,
            ConsumptionAlarm = 2.000,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.EridanOOPK] = new DeviceItem()
        {
            Consumption = 2.000,
            ConsumptionAlarm = 2.000,
            CountAddress = 1,
            HasChildren = false
        },
        [EDeviceType.EridanDisplayBoard] = new DeviceItem()
        {
            Consumption = 2.000,
            ConsumptionAlarm = 2.000,
            CountAddress = 2,
            HasChildren = false
        },
        [EDeviceType.EridanDisplayBoardK] = new DeviceItem()
        {
            Consumption = 2.000,
            ConsumptionAlarm = 2.000,
            CountAddress = 3,
            HasChildren = false
        },
        [EDeviceType.EridanDisplayBoardI] = new DeviceItem()
        {
            Consumption = 2.000,
            ConsumptionAlarm = 2.000,
            CountAddress = 10,
            HasChildren = false
        },
        [EDeviceType.EridanIZOExT] = new DeviceItem()
        {
            Consumption = 1.200,
            ConsumptionAlarm = 1.200,
            CountAddress = 0,
            HasChildren = true,
            HasIKZ = true,
            ConsumptionFaultProtection = 7.800,
            ResistanceFaultProtection = 0.2
        },
        [EDeviceType.EridanIZOExP] = new DeviceItem()
        {
            Consumption = 1.200,
            ConsumptionAlarm = 1.200,
            CountAddress = 0,
            HasChildren = false,
            HasIKZ = true,
            ConsumptionFaultProtection = 7.800,
            ResistanceFaultProtection = 0.2
        },
        [EDeviceType.SHUK] = new DeviceItem()
        {
            Consumption = 1.000,
            ConsumptionAlarm = 1.000,
            CountAddress = 10,
            HasChildren = false,
            HasIKZ = false
        },
        [EDeviceType.SHUK_ISO] = new DeviceItem()
        {
            Consumption = 1.000,
            ConsumptionAlarm = 1.000,
            CountAddress = 10,
            HasChildren = false,
            HasIKZ = true,
            ConsumptionFaultProtection = 2.000,
            ResistanceFaultProtection = 0.100
        }
    };

    /// <summary>
    /// Projects each table entry into an anonymous object with DeviceType, DeviceName and
    /// DeviceDescription. Because the element type is anonymous and the property is a non-generic
    /// IEnumerable, callers can reach those three members only by reflection or dynamic binding,
    /// not through static typing. The order follows the dictionary's enumeration order, which
    /// Dictionary does not formally promise.
    /// </summary>
    public static IEnumerable DeviceItemsSourceList
    {
        // The Select is deferred and its result is not cached. Each enumeration reads the
        // dictionary as it is at that moment and calls GetNameAttribute and
        // GetDescriptionAttribute again for every key. Changing the dictionary while this sequence
        // is being enumerated makes the enumerator throw InvalidOperationException.
        get => DeviceItems.Select(item =>
            new
            {
                DeviceType = item.Key,
                DeviceName = item.Key.GetNameAttribute(),
                DeviceDescription = item.Key.GetDescriptionAttribute()
            });
    }
}
