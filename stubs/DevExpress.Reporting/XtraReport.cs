// Stand-in for the DevExpress reporting suite (not served by any registry).
namespace DevExpress.XtraReports.UI;

public class XtraReport
{
    public object? DataSource { get; set; }

    public void LoadLayoutFromXml(Stream stream) => throw new NotImplementedException();

    public Task ExportToPdfAsync(Stream stream) => throw new NotImplementedException();

    public Task ExportToXlsxAsync(Stream stream) => throw new NotImplementedException();
}
