/*
 * Holds one panel's line settings and its channels, with a change notification for each field;
 * changing LineLength or Cable also notifies TotalResistance. Clone builds a new panel with the
 * same Cable and settings and adds a clone of each channel in order.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;

namespace Calculator.Models;

/// <summary>
/// Класс Панели
/// </summary>
public sealed partial class Panel : ObservableObject
{
    [ObservableProperty]
    private ObservableCollection<Channel> channels;

    [ObservableProperty]
    private bool isLoop;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(TotalResistance))]
    private double lineLength;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(TotalResistance))]
    private Cable cable;

    [ObservableProperty]
    private string name;

    [ObservableProperty]
    private double totalLength;

    [JsonIgnore]
    public double TotalResistance => Math.Round(LineLength * Cable.Resistivity, 4);

    public Panel(Cable newCable)
    {
        Channels = new ObservableCollection<Channel>();
        Cable = newCable;
        Name = string.Empty;
    }

    internal Panel Clone()
    {
        // The constructor gives the copy an empty channel list, which the loop below fills.
        var result = new Panel(Cable)
        {
            IsLoop = this.IsLoop,
            LineLength = this.LineLength,
            Name = this.Name,
            TotalLength = this.TotalLength,
        };

        foreach (var item in this.Channels)
        {
            result.Channels.Add(item.Clone());
        }

        return result;
    }
}
