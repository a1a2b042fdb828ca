using System.Collections.Generic;
using System.Text.Json;

namespace PelviVio
{
	/// <summary>
	/// A JSON object: named elements, written in the order they were added. Adding a name again
	/// replaces its element.
	/// </summary>
	public class JsonObject : JsonElement
	{
		public readonly Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

		public bool TryGetValue(string key, out JsonElement value)
		{
			return values.TryGetValue(key, out value);
		}

		public void Add(string key, JsonElement value)
		{
			values[key] = value;
		}

		public void Add(string key, int value)
		{
			values[key] = new JsonValue(value);
		}

		public void Add(string key, bool value)
		{
			values[key] = new JsonValue(value);
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartObject();
			foreach (KeyValuePair<string, JsonElement> pair in values)
			{
				writer.WritePropertyName(pair.Key);
				pair.Value.Write(writer);
			}
			writer.WriteEndObject();
		}
	}
}
