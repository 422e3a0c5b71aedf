// Stand-in for the Boomlagoon JSON library: a small replacement whose parsing is handed on to
// System.Text.Json and whose writer is its own.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public enum JSONValueType
    {
        String,
        Number,
        Object,
        Array,
        Boolean,
        Null,
    }

    public class JSONValue
    {
        public JSONValueType Type;
        public string Str;
        public double Number;
        public long Long;
        public JsonObject Obj;
        public JSONArray Array;
        public bool Boolean;

        public JSONValue(JsonObject value)
        {
            Type = value == null ? JSONValueType.Null : JSONValueType.Object;
            Obj = value;
        }

        public JSONValue(JSONArray value)
        {
            Type = value == null ? JSONValueType.Null : JSONValueType.Array;
            Array = value;
        }

        public JSONValue(string value)
        {
            Type = value == null ? JSONValueType.Null : JSONValueType.String;
            Str = value;
        }

        public JSONValue(double value)
        {
            Type = JSONValueType.Number;
            Number = value;
            Long = (long) value;
        }

        public JSONValue(long value)
        {
            Type = JSONValueType.Number;
            Number = value;
            Long = value;
        }

        public JSONValue(bool value)
        {
            Type = JSONValueType.Boolean;
            Boolean = value;
        }

        public static implicit operator JSONValue(JsonObject value) { return new JSONValue(value); }
        public static implicit operator JSONValue(JSONArray value) { return new JSONValue(value); }
        public static implicit operator JSONValue(string value) { return new JSONValue(value); }
        public static implicit operator JSONValue(double value) { return new JSONValue(value); }
        public static implicit operator JSONValue(long value) { return new JSONValue(value); }
        public static implicit operator JSONValue(bool value) { return new JSONValue(value); }

        internal static JSONValue From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JsonObject();
                    foreach (var p in e.EnumerateObject())
                    {
                        obj.Add(p.Name, From(p.Value));
                    }
                    return obj;
                case JsonValueKind.Array:
                    var array = new JSONArray();
                    foreach (var item in e.EnumerateArray())
                    {
                        array.Add(From(item));
                    }
                    return array;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long whole;
                    return e.TryGetInt64(out whole) ? new JSONValue(whole) : new JSONValue(e.GetDouble());
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return e.GetBoolean();
                default:
                    return new JSONValue((JsonObject) null);
            }
        }

        internal void Write(StringBuilder sb)
        {
            switch (Type)
            {
                case JSONValueType.String:
                    sb.Append('"');
                    foreach (char c in Str)
                    {
                        if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                        else if (c < ' ') sb.Append("\\u").Append(((int) c).ToString("x4"));
                        else sb.Append(c);
                    }
                    sb.Append('"');
                    break;
                case JSONValueType.Number:
                    sb.Append(Number == Long ? Long.ToString(CultureInfo.InvariantCulture) : Number.ToString("R", CultureInfo.InvariantCulture));
                    break;
                case JSONValueType.Object:
                    sb.Append(Obj);
                    break;
                case JSONValueType.Array:
                    sb.Append('[');
                    for (int i = 0; i < Array.values.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        Array.values[i].Write(sb);
                    }
                    sb.Append(']');
                    break;
                case JSONValueType.Boolean:
                    sb.Append(Boolean ? "true" : "false");
                    break;
                default:
                    sb.Append("null");
                    break;
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }
    }

    public class JSONArray : IEnumerable<JSONValue>
    {
        internal readonly List<JSONValue> values = new List<JSONValue>();

        public void Add(JSONValue value)
        {
            values.Add(value);
        }

        public IEnumerator<JSONValue> GetEnumerator() { return values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class JsonObject : IEnumerable<KeyValuePair<string, JSONValue>>
    {
        readonly List<KeyValuePair<string, JSONValue>> values = new List<KeyValuePair<string, JSONValue>>();

        /// <summary>An existing key keeps its place and takes the new value.</summary>
        public void Add(string key, JSONValue value)
        {
            int at = values.FindIndex(p => p.Key == key);
            var pair = new KeyValuePair<string, JSONValue>(key, value);
            if (at >= 0) values[at] = pair;
            else values.Add(pair);
        }

        JSONValue Get(string key, JSONValueType type)
        {
            int at = values.FindIndex(p => p.Key == key);
            return at >= 0 && values[at].Value.Type == type ? values[at].Value : null;
        }

        /// <summary>
        /// A missing key or a value of another type gives null here. Boomlagoon's own GetString
        /// logs an error and returns an empty string instead.
        /// </summary>
        public string GetString(string key) { return Get(key, JSONValueType.String)?.Str; }
        public long GetLong(string key) { return Get(key, JSONValueType.Number)?.Long ?? 0; }
        public bool GetBoolean(string key) { return Get(key, JSONValueType.Boolean)?.Boolean ?? false; }
        public JsonObject GetObject(string key) { return Get(key, JSONValueType.Object)?.Obj; }
        public JSONArray GetArray(string key) { return Get(key, JSONValueType.Array)?.Array; }

        /// <summary>Null when the text is not a JSON object.</summary>
        public static JsonObject Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            try
            {
                using (var doc = JsonDocument.Parse(text))
                {
                    return JSONValue.From(doc.RootElement).Obj;
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() { return values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public override string ToString()
        {
            var sb = new StringBuilder("{");
            foreach (var pair in values)
            {
                if (sb.Length > 1) sb.Append(',');
                new JSONValue(pair.Key).Write(sb);
                sb.Append(':');
                pair.Value.Write(sb);
            }
            return sb.Append('}').ToString();
        }
    }
}
