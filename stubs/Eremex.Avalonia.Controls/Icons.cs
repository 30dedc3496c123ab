// Stand-in for the Eremex icon set (the Eremex Avalonia controls are not served by any registry):
// plain placeholder images drawn from simple shapes.
using Avalonia.Media;

namespace Eremex.AvaloniaUI.Icons;

internal static class PlaceholderIcon
{
    internal static IImage Create(string pathData) => new DrawingImage(new GeometryDrawing
    {
        Geometry = Geometry.Parse(pathData),
        Pen = new Pen(Brushes.SteelBlue, 1.5)
    });
}

public static class Other
{
    public static class _12
    {
        public static IImage Add => PlaceholderIcon.Create("M6,1 L6,11 M1,6 L11,6");
        public static IImage Minimize_Window => PlaceholderIcon.Create("M1,6 L11,6");
        public static IImage Edit => PlaceholderIcon.Create("M2,10 L3,7 L9,1 L11,3 L5,9 Z");
        public static IImage Arrow_Up => PlaceholderIcon.Create("M6,11 L6,1 M2,5 L6,1 L10,5");
        public static IImage Arrow_Down => PlaceholderIcon.Create("M6,1 L6,11 M2,7 L6,11 L10,7");
    }
}

public static class CAM
{
    public static IImage Reverse => PlaceholderIcon.Create("M1,4 L11,4 L8,1 M11,8 L1,8 L4,11");
}

public static class Office
{
    public static IImage Line_Numbering => PlaceholderIcon.Create("M1,2 L2,1 L2,4 M5,2 L11,2 M5,6 L11,6 M5,10 L11,10");
}
