// Stand-in for the JSONObject asset-store package: the parsing is handed on to System.Text.Json;
// an object's values and an array's items are both in `list`.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    List<string> keys;
    public List<JSONObject> list = new List<JSONObject>();
    public string str;
    public float n;

    public static JSONObject Create(string json)
    {
        using (JsonDocument doc = JsonDocument.Parse(json))
            return from(doc.RootElement);
    }

    static JSONObject from(JsonElement e)
    {
        JSONObject o = new JSONObject();
        if (e.ValueKind == JsonValueKind.Object)
        {
            o.keys = new List<string>();
            foreach (JsonProperty p in e.EnumerateObject())
            {
                o.keys.Add(p.Name);
                o.list.Add(from(p.Value));
            }
        }
        else if (e.ValueKind == JsonValueKind.Array)
            foreach (JsonElement item in e.EnumerateArray())
                o.list.Add(from(item));
        else if (e.ValueKind == JsonValueKind.String)
            o.str = e.GetString();
        else if (e.ValueKind == JsonValueKind.Number)
            o.n = e.GetSingle();
        // JSON true, false and null match no branch and come back as an empty object. The
        // package's JSONObject keeps booleans in b and marks null by its type.
        return o;
    }

    public JSONObject this[string key] => keys != null && keys.IndexOf(key) is int i && i >= 0 ? list[i] : null;
    public JSONObject this[int index] => list[index];
    public int Count => list.Count;
    public static implicit operator bool(JSONObject o) => !(o is null);
}
