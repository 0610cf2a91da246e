// Stand-in for the global JSON helper the OpenIAB plugin ships (WyrmTale JSON.cs), backed by System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

public class JSON
{
    public Dictionary<string, object> fields = new Dictionary<string, object>();

    JSON(Dictionary<string, object> fields) { this.fields = fields ?? new Dictionary<string, object>(); }

    // Text that is not a JSON object leaves the fields empty, as MiniJSON's null result does.
    public JSON(string text)
    {
        try
        {
            using (var doc = JsonDocument.Parse(text ?? ""))
                if (Read(doc.RootElement) is Dictionary<string, object> d) fields = d;
        }
        catch (JsonException) { }
    }

    static object Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object: return e.EnumerateObject().GroupBy(p => p.Name).ToDictionary(g => g.Key, g => Read(g.Last().Value));
            case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }

    object Get(string key) { object v; return fields.TryGetValue(key, out v) ? v : null; }

    double Number(string key)
    {
        switch (Get(key))
        {
            case long l: return l;
            case double d: return d;
            case bool b: return b ? 1 : 0;
            case string s: double r; return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : 0;
            default: return 0;
        }
    }

    public string ToString(string key)
    {
        object v = Get(key);
        if (v == null) return "";
        if (v is string s) return s;
        if (v is bool b) return b ? "true" : "false";
        if (v is IConvertible c) return c.ToString(CultureInfo.InvariantCulture);
        return JsonSerializer.Serialize(v);
    }

    public int ToInt(string key) { return Convert.ToInt32(Number(key)); }

    public float ToFloat(string key) { return (float)Number(key); }

    public bool ToBoolean(string key)
    {
        object v = Get(key);
        if (v is bool b) return b;
        if (v is string s) { bool r; return bool.TryParse(s, out r) && r; }
        return Number(key) != 0;
    }

    public JSON ToJSON(string key) { return new JSON(Get(key) as Dictionary<string, object>); }

    public T[] ToArray<T>(string key)
    {
        var list = Get(key) as List<object>;
        if (list == null) return new T[0];
        return list.Select(o => typeof(T) == typeof(JSON) ? (T)(object)new JSON(o as Dictionary<string, object>)
            : (T)Convert.ChangeType(o, typeof(T), CultureInfo.InvariantCulture)).ToArray();
    }
}
