// Stand-in for the MiniJSON parser (MiniJSON.Json): JSON text <-> Dictionary/List/string/long/double/bool/null, done by System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON {
	public static class Json {
		public static object Deserialize(string json) {
			if (json == null)
				return null;
			try {
				using (JsonDocument doc = JsonDocument.Parse(json))
					return Read(doc.RootElement);
			} catch (JsonException) {
				return null;
			}
		}

		static object Read(JsonElement e) {
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> d = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject())
					d[p.Name] = Read(p.Value);
				return d;
			case JsonValueKind.Array:
				List<object> l = new List<object>();
				foreach (JsonElement i in e.EnumerateArray())
					l.Add(Read(i));
				return l;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number:
				long n;
				if (e.TryGetInt64(out n))
					return n;
				return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}

		public static string Serialize(object obj) {
			using (MemoryStream stream = new MemoryStream()) {
				using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					Write(w, obj);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void Write(Utf8JsonWriter w, object v) {
			if (v == null) w.WriteNullValue();
			else if (v is string s) w.WriteStringValue(s);
			else if (v is bool b) w.WriteBooleanValue(b);
			else if (v is IDictionary d) {
				w.WriteStartObject();
				foreach (DictionaryEntry e in d) {
					w.WritePropertyName(e.Key.ToString());
					Write(w, e.Value);
				}
				w.WriteEndObject();
			}
			else if (v is IList l) {
				w.WriteStartArray();
				foreach (object i in l)
					Write(w, i);
				w.WriteEndArray();
			}
			else if (v is char c) w.WriteStringValue(c.ToString());
			else if (v is float f) w.WriteNumberValue(f);
			else if (v is double || v is decimal) w.WriteNumberValue(Convert.ToDouble(v));
			else if (v is int || v is uint || v is long || v is sbyte || v is byte || v is short || v is ushort) w.WriteNumberValue(Convert.ToInt64(v));
			else if (v is ulong u) w.WriteNumberValue(u);
			else w.WriteStringValue(v.ToString());
		}
	}
}
