/*
 * Holds one cable type's brand, name and resistivity as observable fields; the CommunityToolkit
 * source generator turns each into a public property that raises change notifications.
 */
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;

using Calculator.Common.Enums;
using Calculator.Common.Enums.Extensions;
using Calculator.Common.Helpers;
using Calculator.Models.Base;

using CommunityToolkit.Mvvm.ComponentModel;

namespace Calculator.Models
{
    public sealed partial class Cable : ObservableObject
    {
        [ObservableProperty]
        double resistivity;

        [ObservableProperty]
        string name = string.Empty;
        [ObservableProperty]
        string brand = string.Empty;

    }
}
