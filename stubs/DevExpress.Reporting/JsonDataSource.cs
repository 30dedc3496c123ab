// Stand-in for the DevExpress reporting suite (not served by any registry).
namespace DevExpress.DataAccess.Json;

public class CustomJsonSource(string json)
{
    public string Json { get; } = json;
}

public class JsonDataSource
{
    public CustomJsonSource? JsonSource { get; set; }

    public void Fill() { }
}
