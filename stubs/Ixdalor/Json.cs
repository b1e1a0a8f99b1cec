// Stand-in for the Ixdalor SDK's JSON helper: plain objects (dictionaries, lists, strings,
// numbers, bools, null) to and from JSON text, handed on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Ixdalor.UnitySDK
{
	public static class Json
	{
		/// <summary>
		/// Parses JSON text: objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;,
		/// integral numbers long, other numbers double. Null or malformed text gives null.
		/// </summary>
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (JsonDocument document = JsonDocument.Parse(json))
				{
					return ToObject(document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		/// <summary>Writes dictionaries, lists, strings, numbers, bools and null as JSON text.</summary>
		public static string Serialize(object obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
				{
					Write(writer, obj);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static object ToObject(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						dictionary[property.Name] = ToObject(property.Value);
					}
					return dictionary;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
					{
						list.Add(ToObject(item));
					}
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long integral;
					if (element.TryGetInt64(out integral))
					{
						return integral;
					}
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		private static void Write(Utf8JsonWriter writer, object obj)
		{
			if (obj == null)
			{
				writer.WriteNullValue();
			}
			else if (obj is bool)
			{
				writer.WriteBooleanValue((bool)obj);
			}
			else if (obj is IDictionary)
			{
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)obj)
				{
					writer.WritePropertyName(entry.Key.ToString());
					Write(writer, entry.Value);
				}
				writer.WriteEndObject();
			}
			else if (obj is IList)
			{
				writer.WriteStartArray();
				foreach (object item in (IList)obj)
				{
					Write(writer, item);
				}
				writer.WriteEndArray();
			}
			else if (obj is float || obj is double || obj is decimal)
			{
				double number = Convert.ToDouble(obj);
				if (double.IsNaN(number) || double.IsInfinity(number))
				{
					writer.WriteNullValue();
				}
				else if (obj is float)
				{
					writer.WriteNumberValue((float)obj);
				}
				else if (obj is decimal)
				{
					writer.WriteNumberValue((decimal)obj);
				}
				else
				{
					writer.WriteNumberValue(number);
				}
			}
			else if (obj is ulong)
			{
				writer.WriteNumberValue((ulong)obj);
			}
			else if (obj is sbyte || obj is byte || obj is short || obj is ushort || obj is int || obj is uint || obj is long)
			{
				writer.WriteNumberValue(Convert.ToInt64(obj));
			}
			else
			{
				writer.WriteStringValue(obj.ToString());
			}
		}
	}
}
