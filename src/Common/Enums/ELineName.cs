/*
 * Names the lines; each Display Name is the label shown for it.
 */
using System.ComponentModel.DataAnnotations;

namespace Calculator.Common.Enums;

/// <summary>
/// Имена линий
/// </summary>
public enum ELineName
{
    [Display(Name = "ША")]
    LineRing,

    [Display(Name = "ША1")]
    Line1,

    [Display(Name = "ША2")]
    Line2
}
