// Stand-in for the DevExpress reporting suite (not served by any registry): a report that reads a
// plain XML layout and lays out the filled JSON data source as headings and tables. The layout
// elements are: Band (Source: the array or object to repeat its content for), Heading (Field: the
// text), Table (Source: the array of rows; Level: the field that marks a branch row, LevelMark: the
// text added to it; Check and Limit: a row whose Check value is over a Limit above 0 is marked;
// Hide: a value shown empty) with its Column elements (Field, a dotted path; Caption; Width; Hide
// for that column alone).
using System.Globalization;
using System.Text.Json;
using System.Xml.Linq;
using DevExpress.DataAccess.Json;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI;

public class XtraReport
{
    private XElement layout = new("Report");

    public object? DataSource { get; set; }

    public void LoadLayoutFromXml(Stream stream) => layout = XDocument.Load(stream).Root!;

    public Task ExportToPdfAsync(Stream stream) => Task.Run(() => PdfExport.Write(CreateDocument(), stream));

    public Task ExportToXlsxAsync(Stream stream) => Task.Run(() => XlsxExport.Write(CreateDocument(), stream));

    /// <summary>Lays the data out as the layout says.</summary>
    public List<ReportBlock> CreateDocument()
    {
        var root = (DataSource as JsonDataSource)?.Root ?? default;
        var blocks = new List<ReportBlock>();
        if ((string?)layout.Attribute("Title") is { } title)
            blocks.Add(new ReportHeading(title, 0));
        Build(layout, root, 0, blocks);
        return blocks;
    }

    private static void Build(XElement element, JsonElement data, int depth, List<ReportBlock> blocks)
    {
        foreach (var child in element.Elements())
        {
            switch (child.Name.LocalName)
            {
                case "Band":
                    foreach (var item in Items(Select(data, (string?)child.Attribute("Source"))))
                        Build(child, item, depth + 1, blocks);
                    break;
                case "Heading":
                    blocks.Add(new ReportHeading(Text(Select(data, (string?)child.Attribute("Field")), null), depth));
                    break;
                case "Table":
                    blocks.Add(BuildTable(child, data));
                    break;
            }
        }
    }

    private static ReportTable BuildTable(XElement table, JsonElement data)
    {
        var columns = table.Elements("Column").Select(column => new ReportColumn(
            (string?)column.Attribute("Caption") ?? string.Empty,
            (double?)column.Attribute("Width") ?? 1)).ToList();
        var level = (string?)table.Attribute("Level");
        var check = (string?)table.Attribute("Check");
        var limit = (string?)table.Attribute("Limit");
        var hide = (string?)table.Attribute("Hide");
        var rows = new List<ReportRow>();
        foreach (var item in Items(Select(data, (string?)table.Attribute("Source"))))
        {
            var branch = level is not null && Number(Select(item, level)) > 0;
            var max = limit is null ? 0 : Number(Select(item, limit));
            var marked = check is not null && max > 0 && Number(Select(item, check)) > max;
            var cells = table.Elements("Column").Select(column => Text(Select(item, (string?)column.Attribute("Field")), (string?)column.Attribute("Hide") ?? hide)).ToList();
            if (branch && cells.Count > 0)
                cells[0] += (string?)table.Attribute("LevelMark") ?? string.Empty;
            rows.Add(new ReportRow(cells, branch ? 1 : 0, marked));
        }

        return new ReportTable(columns, rows);
    }

    private static JsonElement Select(JsonElement data, string? path)
    {
        if (string.IsNullOrEmpty(path))
            return data;
        foreach (var name in path.Split('.'))
        {
            if (data.ValueKind != JsonValueKind.Object || !data.TryGetProperty(name, out data))
                return default;
        }

        return data;
    }

    private static IEnumerable<JsonElement> Items(JsonElement data) => data.ValueKind switch
    {
        JsonValueKind.Array => data.EnumerateArray(),
        JsonValueKind.Object => [data],
        _ => []
    };

    private static double Number(JsonElement value)
        => value.ValueKind == JsonValueKind.Number ? value.GetDouble() : double.NaN;

    private static string Text(JsonElement value, string? hide) => value.ValueKind switch
    {
        JsonValueKind.Number when value.GetRawText() == hide || value.GetDouble().ToString(CultureInfo.InvariantCulture) == hide => string.Empty,
        JsonValueKind.Number => value.GetDouble().ToString(CultureInfo.InvariantCulture),
        JsonValueKind.String when value.GetString() is "NaN" => string.Empty,
        JsonValueKind.String => value.GetString()!,
        JsonValueKind.True or JsonValueKind.False => value.GetRawText(),
        _ => string.Empty
    };
}
