using System.Text.Json;

namespace PelviVio
{
	/// <summary>
	/// A JSON number (held as a double), string, bool or null.
	/// </summary>
	public class JsonValue : JsonElement
	{
		public readonly object value;

		public JsonValue(object value)
		{
			this.value = value is int ? (double)(int)value : value;
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			if (value is double)
			{
				writer.WriteNumberValue((double)value);
			}
			else if (value is string)
			{
				writer.WriteStringValue((string)value);
			}
			else if (value is bool)
			{
				writer.WriteBooleanValue((bool)value);
			}
			else
			{
				writer.WriteNullValue();
			}
		}
	}
}
