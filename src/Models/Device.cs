/*
 * Models one device on a panel line as a tree node whose inputs are observable, and checks most of
 * its numeric values against fixed limits whenever they change. Name selects a catalog DeviceItem,
 * which supplies HasChildren and the nominal consumptions; IsInverted swaps the two nominal
 * consumptions. TotalResistance is derived from LineLength and the Cable's resistivity, and is
 * re-announced when either of them changes or the current cable raises a change. Each validation
 * step first marks the changed property, then marks or unmarks the whole element through Name and
 * NameString, then calls SetParentError. Clone copies a device and its child devices recursively.
 */
using Calculator.Common.Enums;
using Calculator.Common.Enums.Extensions;
using Calculator.Common.Items;
using Calculator.Models.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calculator.Models
{
    public sealed partial class Device : PanelChild
    {
        /// <summary>
        /// Read from the DeviceItems table by Name on every access rather than stored, so it always
        /// follows Name; Name's notifications announce it.
        /// </summary>
        [JsonIgnore]
        public DeviceItem DeviceItem => DeviceItem.DeviceItems[Name];

        /// <summary>
        /// Example: LineLength 123 with resistivity 0.01754 gives 2.15742, which is rounded to
        /// 2.1574.
        /// </summary>
        [JsonIgnore]
        public double TotalResistance => Math.Round(LineLength * Cable.Resistivity, 4);

        /// <summary>
        /// The suffix marks an inverted device in the displayed name.
        /// </summary>
        public override string NameString => Name.GetNameAttribute() + (IsInverted ? " (инв.)" : string.Empty);

        /// <summary>
        /// Comes from the catalog entry, so whether a device takes children depends only on its
        /// type.
        /// </summary>
        public override bool HasChildren
            => DeviceItem.HasChildren;

        #region Properties
        [ObservableProperty]
        private int alternationCount;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(TotalResistance))]
        private double lineLength;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(TotalResistance))]
        private Cable cable;

        /// <summary>
        /// Changing the type re-announces everything that is read through the catalog entry.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(DeviceItem))]
        [NotifyPropertyChangedFor(nameof(NameString))]
        [NotifyPropertyChangedFor(nameof(DeviceItemNormalConsumption))]
        [NotifyPropertyChangedFor(nameof(DeviceItemConsumptionAlarm))]
        [NotifyPropertyChangedFor(nameof(HasChildren))]
        private EDeviceType name;

        [ObservableProperty]
        private double consumption;

        [ObservableProperty]
        private double consumptionAlarm;

        [ObservableProperty]
        private double consumptionFaultProtection;

        [ObservableProperty]
        private double consumptionFaultProtectionAlarm;

        /// <summary>
        /// Re-announces the nominal consumptions, because inversion swaps which catalog value each
        /// of them returns.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(DeviceItemNormalConsumption))]
        [NotifyPropertyChangedFor(nameof(DeviceItemConsumptionAlarm))]
        private bool isInverted;

        [ObservableProperty]
        private double totalLength;

        [ObservableProperty]
        private double fullLineResistance;

        /// <summary>
        /// Clone sets this to the parent it is given, so in a copied tree each child points at its
        /// new parent copy.
        /// </summary>
        [ObservableProperty]
        private PanelChild sublineRootElement;

        [ObservableProperty]
        private int addressesUsed;

        [ObservableProperty]
        private double voltage;

        [ObservableProperty]
        private double voltageAlarm;
        #endregion

        #region Methods
        /// <summary>
        /// Cable is assigned, not cloned, and assigning it subscribes the copy to that cable
        /// through OnCableChanged. Each assignment in the initializer also runs the matching change
        /// handler, so the copy is validated as it is built.
        /// </summary>
        internal Device Clone(PanelChild parent)
        {
            var d = new Device
            {
                Name = this.Name,
                AlternationCount = this.AlternationCount,
                LineLength = this.LineLength,
                AddressesUsed = this.AddressesUsed,
                Cable = this.Cable,
                Consumption = this.Consumption,
                ConsumptionAlarm = this.ConsumptionAlarm,
                ConsumptionFaultProtection = this.ConsumptionFaultProtection,
                ConsumptionFaultProtectionAlarm = this.ConsumptionFaultProtectionAlarm,
                FullLineResistance = this.FullLineResistance,
                SublineRootElement = parent,
                TotalLength = this.TotalLength,
                Voltage = this.Voltage,
                VoltageAlarm = this.VoltageAlarm,
                IsInverted = this.IsInverted
            };

            // The foreach casts each child to Device, so every child must be a Device.
            foreach (Device child in Children)
                d.Children.Add(child.Clone(d));

            return d;
        }

        /// <summary>
        /// Example: catalog values of 0.1 normal and 5 alarm give 5 here and 0.1 below when the
        /// device is inverted.
        /// </summary>
        internal double DeviceItemNormalConsumption
            => IsInverted ? DeviceItem.ConsumptionAlarm : DeviceItem.Consumption;
        internal double DeviceItemConsumptionAlarm
            => IsInverted ? DeviceItem.Consumption : DeviceItem.ConsumptionAlarm;

        partial void OnLineLengthChanged(double oldValue, double newValue)
        {
            ValidateElement(nameof(LineLength));
        }

        /// <summary>
        /// A resistivity edit in the cables window changes the shared cable, so the segment
        /// resistance read from it is announced again.
        /// </summary>
        partial void OnCableChanged(Cable? oldValue, Cable newValue)
        {
            // Detaching from the old cable stops a replaced cable from re-announcing this device's
            // resistance and prevents a second handler on a reassigned cable.
            if (oldValue is not null)
                oldValue.PropertyChanged -= OnCablePropertyChanged;
            if (newValue is not null)
                newValue.PropertyChanged += OnCablePropertyChanged;
        }

        /// <summary>
        /// Any property change on the cable triggers this, not only a resistivity change.
        /// </summary>
        private void OnCablePropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
            => OnPropertyChanged(nameof(TotalResistance));

        partial void OnConsumptionChanged(double oldValue, double newValue)
        {
            ValidateElement(nameof(Consumption));
        }

        partial void OnConsumptionAlarmChanged(double oldValue, double newValue)
        {
            ValidateElement(nameof(ConsumptionAlarm));
        }

        partial void OnConsumptionFaultProtectionChanged(double oldValue, double newValue)
        {
            ValidateElement(nameof(ConsumptionFaultProtection));
        }

        partial void OnTotalLengthChanged(double oldValue, double newValue)
        {
            ValidateElement(nameof(TotalLength));
        }

        partial void OnFullLineResistanceChanged(double oldValue, double newValue)
        {
            ValidateElement(nameof(FullLineResistance));
        }

        partial void OnVoltageChanged(double oldValue, double newValue)
        {
            ValidateElement(nameof(Voltage));
        }

        partial void OnVoltageAlarmChanged(double oldValue, double newValue)
        {
            ValidateElement(nameof(VoltageAlarm));
        }

        private void ValidateElement(string property)
        {
            // The table is rebuilt on every call so that each Actual holds the current value; the
            // property passed in must be one of these eight keys, or the lookup throws.
            Dictionary<string, (double MaxValue, double Actual)> propMaxValues =
              new()
              {
                [nameof(TotalLength)] = (ValidationParameterLimits.LimitLineCableLength, TotalLength),
                [nameof(LineLength)] = (ValidationParameterLimits.LimitLineCableLength, LineLength),
                [nameof(FullLineResistance)] = (ValidationParameterLimits.LimitR, FullLineResistance),
                [nameof(Voltage)] = (ValidationParameterLimits.LimitV, Voltage),
                [nameof(VoltageAlarm)] = (ValidationParameterLimits.LimitV, VoltageAlarm),
                [nameof(Consumption)] = (ValidationParameterLimits.LimitI, Consumption),
                [nameof(ConsumptionAlarm)] = (ValidationParameterLimits.LimitI, ConsumptionAlarm),
                [nameof(ConsumptionFaultProtection)] = (ValidationParameterLimits.LimitI, ConsumptionFaultProtection)
              };

            // Clearing first lets a value that has returned under its limit lose its old error;
            // other properties' errors are left alone.
            ClearErrors(property);

            var maxValue = propMaxValues[property].MaxValue;
            // The test is strict, so a value equal to its limit passes.
            if (propMaxValues[property].Actual > maxValue)
            {
                AddError(property, ValidationErrorTextLines.ErrorParameterTooHigh);
            }

            //если у какого либо свойства есть ошибки, то пресвечиваем ошибки транспарентности
            if (PropertyErrors.Any(pError => pError.Key != nameof(NameString) && pError.Key != nameof(Name)))
            {
                // Any error on a property other than the two name keys marks the whole element as
                // faulty.
                AddError(nameof(NameString), ValidationErrorTextLines.GeneralElementError);
                AddError(nameof(Name), ValidationErrorTextLines.GeneralElementError);
            }
            else
            {
                // Only this element's own mark goes; a child's mark stays.
                RemoveError(nameof(NameString), ValidationErrorTextLines.GeneralElementError);
                RemoveError(nameof(Name), ValidationErrorTextLines.GeneralElementError);
            }

            // Runs last, once this element's own marks are settled.
            SetParentError();
        }
        #endregion
    }
}
