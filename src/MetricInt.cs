using System.Collections.Generic;
using PelviVio;

/// <summary>
/// A profile's named counters (stars, moves, berries by level, parts by name...), saved as a JSON
/// object of numbers.
/// </summary>
public class MetricInt
{
	public Dictionary<string, int> metrics = new Dictionary<string, int>();

	public MetricInt()
	{
	}

	/// <summary>
	/// Reads every number of a JSON object; other values and other elements are skipped.
	/// </summary>
	public MetricInt(JsonElement element)
	{
		JsonObject obj = element as JsonObject;
		if (obj == null)
		{
			return;
		}
		foreach (KeyValuePair<string, JsonElement> pair in obj.values)
		{
			JsonValue value = pair.Value as JsonValue;
			if (value != null && value.value is double)
			{
				metrics[pair.Key] = (int)(double)value.value;
			}
		}
	}

	public int MetricGet(string key, int defaultValue)
	{
		int value;
		return metrics.TryGetValue(key, out value) ? value : defaultValue;
	}

	public void MetricSet(string key, int value)
	{
		metrics[key] = value;
	}

	public JsonElement ToJson()
	{
		JsonObject obj = new JsonObject();
		foreach (KeyValuePair<string, int> pair in metrics)
		{
			obj.Add(pair.Key, pair.Value);
		}
		return obj;
	}
}
