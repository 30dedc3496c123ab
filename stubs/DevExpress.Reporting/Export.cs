// Stand-in for the DevExpress reporting suite (not served by any registry): the laid-out document
// and its PDF (SkiaSharp) and XLSX (ClosedXML) writers.
using ClosedXML.Excel;
using SkiaSharp;

namespace DevExpress.XtraPrinting;

public abstract record ReportBlock;

public sealed record ReportHeading(string Text, int Depth) : ReportBlock;

public sealed record ReportColumn(string Caption, double Width);

/// <summary>A table row; Level 1 is a branch row, Marked a row whose value is over its limit.</summary>
public sealed record ReportRow(List<string> Cells, int Level, bool Marked);

public sealed record ReportTable(List<ReportColumn> Columns, List<ReportRow> Rows) : ReportBlock;

internal static class PdfExport
{
    private const float PageWidth = 842, PageHeight = 595, Margin = 30, FontSize = 7.5f, LineHeight = 10;

    public static void Write(List<ReportBlock> blocks, Stream stream)
    {
        using var document = SKDocument.CreatePdf(stream);
        using var typeface = SKTypeface.FromFamilyName("DejaVu Sans") ?? SKTypeface.Default;
        using var paint = new SKPaint { Typeface = typeface, TextSize = FontSize, IsAntialias = true, Color = SKColors.Black };
        using var line = new SKPaint { Color = SKColors.Gray, StrokeWidth = 0.5f, IsStroke = true };
        using var marked = new SKPaint { Color = new SKColor(255, 205, 205) };
        var canvas = document.BeginPage(PageWidth, PageHeight);
        var y = Margin;

        void NeedRoom(float height)
        {
            if (y + height <= PageHeight - Margin)
                return;
            document.EndPage();
            canvas = document.BeginPage(PageWidth, PageHeight);
            y = Margin;
        }

        foreach (var block in blocks)
        {
            switch (block)
            {
                case ReportHeading heading:
                    NeedRoom(LineHeight * 2);
                    paint.TextSize = FontSize + 4 - Math.Min(heading.Depth, 3);
                    paint.FakeBoldText = true;
                    y += LineHeight * 1.5f;
                    canvas.DrawText(heading.Text, Margin + heading.Depth * 6, y, paint);
                    paint.TextSize = FontSize;
                    paint.FakeBoldText = false;
                    y += LineHeight * 0.5f;
                    break;
                case ReportTable table:
                    var scale = (PageWidth - 2 * Margin) / (float)table.Columns.Sum(column => column.Width);
                    var widths = table.Columns.Select(column => (float)column.Width * scale).ToList();
                    DrawRow(table.Columns.Select(column => column.Caption).ToList(), 0, null, true);
                    foreach (var row in table.Rows)
                        DrawRow(row.Cells, row.Level, row.Marked ? marked : null, false);
                    y += LineHeight;

                    void DrawRow(List<string> cells, int level, SKPaint? background, bool header)
                    {
                        var lines = cells.Select((text, i) => Wrap(text, widths[i] - 4 - (i == 0 ? level * 8 : 0), paint)).ToList();
                        var height = lines.Max(cell => cell.Count) * LineHeight + 4;
                        NeedRoom(height);
                        var x = Margin;
                        paint.FakeBoldText = header;
                        for (var i = 0; i < cells.Count; i++)
                        {
                            var rect = new SKRect(x, y, x + widths[i], y + height);
                            if (background is not null)
                                canvas.DrawRect(rect, background);
                            canvas.DrawRect(rect, line);
                            for (var l = 0; l < lines[i].Count; l++)
                                canvas.DrawText(lines[i][l], x + 2 + (i == 0 ? level * 8 : 0), y + (l + 1) * LineHeight, paint);
                            x += widths[i];
                        }
                        paint.FakeBoldText = false;
                        y += height;
                    }
                    break;
            }
        }

        document.EndPage();
        document.Close();
    }

    private static List<string> Wrap(string text, float width, SKPaint paint)
    {
        var lines = new List<string>();
        var current = string.Empty;
        foreach (var word in text.Split(' '))
        {
            var candidate = current.Length == 0 ? word : current + " " + word;
            if (current.Length > 0 && paint.MeasureText(candidate) > width)
            {
                lines.Add(current);
                current = word;
            }
            else
                current = candidate;
            // A word wider than its cell is broken where the width runs out.
            while (current.Length > 1 && paint.MeasureText(current) > width)
            {
                var fits = current.Length - 1;
                while (fits > 1 && paint.MeasureText(current[..fits]) > width)
                    fits--;
                lines.Add(current[..fits]);
                current = current[fits..];
            }
        }
        lines.Add(current);
        return lines;
    }
}

internal static class XlsxExport
{
    public static void Write(List<ReportBlock> blocks, Stream stream)
    {
        using var workbook = new XLWorkbook();
        var sheet = workbook.AddWorksheet("Report");
        var row = 1;
        foreach (var block in blocks)
        {
            switch (block)
            {
                case ReportHeading heading:
                    sheet.Cell(row, 1).Value = heading.Text;
                    sheet.Cell(row, 1).Style.Font.Bold = true;
                    row++;
                    break;
                case ReportTable table:
                    for (var i = 0; i < table.Columns.Count; i++)
                    {
                        sheet.Cell(row, i + 1).Value = table.Columns[i].Caption;
                        sheet.Cell(row, i + 1).Style.Font.Bold = true;
                    }
                    row++;
                    foreach (var tableRow in table.Rows)
                    {
                        for (var i = 0; i < tableRow.Cells.Count; i++)
                        {
                            var cell = sheet.Cell(row, i + 1);
                            cell.Value = double.TryParse(tableRow.Cells[i], System.Globalization.NumberStyles.Float,
                                System.Globalization.CultureInfo.InvariantCulture, out var number) ? number : tableRow.Cells[i];
                            if (tableRow.Marked)
                                cell.Style.Fill.BackgroundColor = XLColor.FromArgb(255, 205, 205);
                        }
                        sheet.Cell(row, 1).Style.Alignment.Indent = tableRow.Level * 2;
                        row++;
                    }
                    row++;
                    break;
            }
        }

        sheet.Columns().AdjustToContents(10d, 60d);
        workbook.SaveAs(stream);
    }
}
