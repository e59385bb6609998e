// Stand-in for MiniJSON: objects -> Dictionary<string, object>, arrays -> List<object>, integers -> long, other numbers -> double.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try { using (var doc = JsonDocument.Parse(json)) return Read(doc.RootElement); }
            catch (JsonException) { return null; }
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) d[p.Name] = Read(p.Value);
                    return d;
                case JsonValueKind.Array:
                    var l = new List<object>();
                    foreach (var i in e.EnumerateArray()) l.Add(Read(i));
                    return l;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out long n) ? n : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        public static string Serialize(object obj)
        {
            var sb = new StringBuilder();
            Write(obj, sb);
            return sb.ToString();
        }

        static void Write(object v, StringBuilder sb)
        {
            switch (v)
            {
                case null: sb.Append("null"); break;
                case string s: WriteString(s, sb); break;
                case bool b: sb.Append(b ? "true" : "false"); break;
                case IDictionary d:
                    sb.Append('{');
                    bool first = true;
                    foreach (DictionaryEntry e in d)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        WriteString(e.Key.ToString(), sb);
                        sb.Append(':');
                        Write(e.Value, sb);
                    }
                    sb.Append('}');
                    break;
                case IList l:
                    sb.Append('[');
                    for (int i = 0; i < l.Count; i++) { if (i > 0) sb.Append(','); Write(l[i], sb); }
                    sb.Append(']');
                    break;
                case float f: WriteReal(f.ToString("R", CultureInfo.InvariantCulture), sb); break;
                case double or decimal: WriteReal(Convert.ToDouble(v).ToString("R", CultureInfo.InvariantCulture), sb); break;
                case sbyte or byte or short or ushort or int or uint or long or ulong: sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); break;
                default: WriteString(v.ToString(), sb); break;
            }
        }

        /// <summary>
        /// Whole numbers gain ".0" here (1.0 writes as 1.0), unlike MiniJSON, which writes the bare
        /// "R" string (1).
        /// </summary>
        static void WriteReal(string s, StringBuilder sb) => sb.Append(s).Append(s.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0 ? ".0" : "");

        static void WriteString(string s, StringBuilder sb)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default: if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c); break;
                }
            }
            sb.Append('"');
        }
    }
}
