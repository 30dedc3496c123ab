// Stand-in for the DevExpress reporting suite (not served by any registry): a JSON data source that
// parses its JSON text when filled.
using System.Text.Json;

namespace DevExpress.DataAccess.Json;

public class CustomJsonSource(string json)
{
    public string Json { get; } = json;
}

public class JsonDataSource
{
    public CustomJsonSource? JsonSource { get; set; }

    /// <summary>The parsed data, set by Fill.</summary>
    public JsonElement Root { get; private set; }

    public void Fill() => Root = JsonDocument.Parse(JsonSource?.Json ?? "null").RootElement.Clone();
}
