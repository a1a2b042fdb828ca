/*
 * Converts between JSON text and a tree of JsonObject, JsonArray and JsonValue nodes: ToString has
 * the root write itself through a UTF-8 writer, and Parse reads the text with System.Text.Json and
 * copies its elements into new nodes.
 */
using System.IO;
using System.Text;
using System.Text.Json;

namespace PelviVio
{
	/// <summary>
	/// A JSON value: a JsonObject, a JsonArray or a JsonValue (number, string, bool or null).
	/// ToString writes it as JSON text and Parse reads JSON text back.
	/// </summary>
	public abstract class JsonElement
	{
		internal abstract void Write(Utf8JsonWriter writer);

		public override string ToString()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				// Disposing the writer flushes its output into the stream, so the stream is read
				// only after this block.
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
				{
					Write(writer);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static JsonElement Parse(string json)
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				// The nodes are copied because the document's elements can no longer be used once
				// it is disposed.
				return From(document.RootElement);
			}
		}

		static JsonElement From(System.Text.Json.JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					JsonObject obj = new JsonObject();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						// A repeated property name keeps its last value, since Add replaces.
						obj.Add(property.Name, From(property.Value));
					}
					return obj;
				case JsonValueKind.Array:
					JsonArray array = new JsonArray();
					foreach (System.Text.Json.JsonElement item in element.EnumerateArray())
					{
						array.items.Add(From(item));
					}
					return array;
				case JsonValueKind.String:
					return new JsonValue(element.GetString());
				// Every number becomes a double, so 3 and 3.0 read back alike.
				case JsonValueKind.Number:
					return new JsonValue(element.GetDouble());
				case JsonValueKind.True:
					return new JsonValue(true);
				case JsonValueKind.False:
					return new JsonValue(false);
				default:
					return new JsonValue(null);
			}
		}
	}
}
