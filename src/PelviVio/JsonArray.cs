/*
 * Holds a JSON array's elements in order and writes them, in that order, between the array's
 * brackets.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace PelviVio
{
	/// <summary>
	/// A JSON array.
	/// </summary>
	public class JsonArray : JsonElement
	{
		public readonly List<JsonElement> items = new List<JsonElement>();

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartArray();
			// Each item writes itself, so nested arrays and objects recurse.
			foreach (JsonElement item in items)
			{
				item.Write(writer);
			}
			writer.WriteEndArray();
		}
	}
}
