/*
 * Represents one line of a panel, with its devices held in Children. Its ELineName value sets the
 * display text and decides whether panel settings show, which happens only for LineRing. It also
 * remembers the last cable and length added. AllDevice flattens the devices, and Clone copies the
 * line, re-parenting each device to the copy.
 */
using Calculator.Common.Enums;
using Calculator.Common.Enums.Extensions;
using Calculator.Common.Helpers;
using Calculator.Models.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Calculator.Models
{
    public sealed partial class Channel : PanelChild
    {
        [ObservableProperty]
        Cable lastAddedCableItem;
        [ObservableProperty]
        double lastAddedCableLength;
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(NameString))]
        ELineName name;

        public override string NameString => EnumHelper.GetNameAttribute(Name)!;

        public override bool HasChildren => true;

        public override bool ShowPanelSettings => Name == ELineName.LineRing;


        /// <summary>
        /// Goes only one level down: device A with children B and C yields A, B, C, but C's own
        /// children are left out.
        /// </summary>
        [JsonIgnore]
        internal IEnumerable<Device> AllDevice => Children.SelectMany(item =>
        {
            List<Device> d = [item];
            if (item.Children.Any())
            {
                d.AddRange(item.Children);
            }
            return d;
        }).ToList();

        internal Channel Clone()
        {
            // The cable is assigned by reference, so the clone shares the same Cable instance.
            var clone = new Channel
            {
                LastAddedCableItem = LastAddedCableItem,
                LastAddedCableLength = LastAddedCableLength,
                Name = Name
            };
            foreach (Device item in Children)
            {
                clone.Children.Add(item.Clone(clone));
            }

            return clone;
        }
    }
}
