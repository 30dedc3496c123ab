// Stand-in for Eremex.AvaloniaUI.Controls.Common (the Eremex Avalonia controls are not served by any
// registry): the window base class and the text block helper the program uses.
using Avalonia;
using Avalonia.Controls;

namespace Eremex.AvaloniaUI.Controls.Common;

/// <summary>A plain Avalonia window that keeps the window theme.</summary>
public class MxWindow : Window
{
    protected override Type StyleKeyOverride => typeof(Window);
}

public static class TextBlockHelper
{
    /// <summary>When true, a text block whose text is cut off shows the whole text as its tooltip.</summary>
    public static readonly AttachedProperty<bool> ShowTooltipWhenTrimmingProperty =
        AvaloniaProperty.RegisterAttached<TextBlock, bool>("ShowTooltipWhenTrimming", typeof(TextBlockHelper));

    static TextBlockHelper()
    {
        ShowTooltipWhenTrimmingProperty.Changed.AddClassHandler<TextBlock>((textBlock, _) =>
            textBlock.LayoutUpdated += (_, _) => UpdateTip(textBlock));
    }

    public static bool GetShowTooltipWhenTrimming(TextBlock element) => element.GetValue(ShowTooltipWhenTrimmingProperty);

    public static void SetShowTooltipWhenTrimming(TextBlock element, bool value) => element.SetValue(ShowTooltipWhenTrimmingProperty, value);

    private static void UpdateTip(TextBlock textBlock)
    {
        var trimmed = GetShowTooltipWhenTrimming(textBlock) && textBlock.TextLayout.TextLines.Any(line => line.HasCollapsed);
        ToolTip.SetTip(textBlock, trimmed ? textBlock.Text : null);
    }
}
