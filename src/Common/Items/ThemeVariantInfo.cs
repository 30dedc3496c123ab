/*
 * Pairs an Avalonia ThemeVariant with a display name and tooltip text, set through the constructor
 * or an object initializer and then read-only.
 */
using Avalonia.Styling;

namespace Calculator.Common.Items;

internal sealed class ThemeVariantInfo
{
    public ThemeVariantInfo(string name, ThemeVariant themeVariant, string toolTip)
    {
        ThemeVariantName = name;
        ThemeVariant = themeVariant;
        ToolTip = toolTip;
    }

    public string ThemeVariantName { get; init; }

    public ThemeVariant ThemeVariant { get; init; }

    public string ToolTip { get; init; }
}
