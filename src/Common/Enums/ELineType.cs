/*
 * Lists line cable types; each Display Name gives pair layout and conductor diameter.
 */
using System.ComponentModel.DataAnnotations;

namespace Calculator.Common.Enums;

/// <summary>
/// Типы КП линии
/// </summary>
internal enum ELineType
{
    [Display(Name = "1x2x0,35; D=0,67 мм")]
    L067,

    [Display(Name = "1x2x0,5; D=0,80 мм")]
    L080,

    [Display(Name = "1x2x0,75; D=0,98 мм")]
    L098,

    /// <summary>
    /// The member name encodes the diameter without its comma: L11 is 1,1 mm.
    /// </summary>
    [Display(Name = "1x2x1; D=1,1 мм")]
    L11,

    [Display(Name = "1x2x1,5; D=1,4 мм")]
    L14
}
