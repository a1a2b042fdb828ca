using PelviVio;

/// <summary>
/// A profile's free-form record: whatever JSON object it was loaded with, saved back unchanged.
/// </summary>
public class Metric
{
	readonly JsonObject _values;

	public Metric()
	{
		_values = new JsonObject();
	}

	/// <summary>
	/// Anything but a JSON object starts an empty record.
	/// </summary>
	public Metric(JsonElement element)
	{
		_values = element as JsonObject ?? new JsonObject();
	}

	public JsonElement ToJson()
	{
		return _values;
	}
}
