using System;
using System.Collections.Generic;
using PelviVio;

/// <summary>
/// Base of a saved player profile: its slot index, its JSON form, and the helpers that read and
/// write the JSON values a profile is made of. A missing or mistyped value reads as 0, false or an
/// empty list.
/// </summary>
public class ProfileData
{
	public int index;

	/// <summary>
	/// Makes this a fresh profile for the given slot.
	/// </summary>
	public virtual void Initialize(int index)
	{
		this.index = index;
	}

	public virtual void FromJsonObject(JsonObject obj)
	{
		index = LoadInt(obj, "index");
	}

	public virtual JsonObject ToJsonObject()
	{
		JsonObject obj = new JsonObject();
		obj.Add("index", index);
		return obj;
	}

	/// <summary>
	/// The ints as 4 little-endian bytes each, in Base64.
	/// </summary>
	public static string ToBase64String(List<int> data)
	{
		byte[] bytes = new byte[data.Count * 4];
		for (int i = 0; i < data.Count; i++)
		{
			bytes[i * 4] = (byte)data[i];
			bytes[i * 4 + 1] = (byte)(data[i] >> 8);
			bytes[i * 4 + 2] = (byte)(data[i] >> 16);
			bytes[i * 4 + 3] = (byte)(data[i] >> 24);
		}
		return Convert.ToBase64String(bytes);
	}

	/// <summary>
	/// Reads back what ToBase64String wrote; null or empty gives an empty list.
	/// </summary>
	public static List<int> LoadIntData(string base64)
	{
		List<int> data = new List<int>();
		if (string.IsNullOrEmpty(base64))
		{
			return data;
		}
		byte[] bytes = Convert.FromBase64String(base64);
		for (int i = 0; i + 3 < bytes.Length; i += 4)
		{
			data.Add(bytes[i] | bytes[i + 1] << 8 | bytes[i + 2] << 16 | bytes[i + 3] << 24);
		}
		return data;
	}

	public static List<int> LoadIntData(JsonObject obj, string key)
	{
		List<int> data = new List<int>();
		foreach (object item in Items(obj, key))
		{
			if (item is double)
			{
				data.Add((int)(double)item);
			}
		}
		return data;
	}

	public static List<string> LoadStringData(JsonObject obj, string key)
	{
		List<string> data = new List<string>();
		foreach (object item in Items(obj, key))
		{
			if (item is string)
			{
				data.Add((string)item);
			}
		}
		return data;
	}

	public static int LoadInt(JsonObject obj, string key)
	{
		object value = Value(obj, key);
		return value is double ? (int)(double)value : 0;
	}

	public static bool LoadBool(JsonObject obj, string key)
	{
		object value = Value(obj, key);
		return value is bool && (bool)value;
	}

	public static JsonElement SaveData(List<int> data)
	{
		JsonArray array = new JsonArray();
		array.items.AddRange(data.ConvertAll(item => (JsonElement)new JsonValue(item)));
		return array;
	}

	public static JsonElement SaveData(List<string> data)
	{
		JsonArray array = new JsonArray();
		array.items.AddRange(data.ConvertAll(item => (JsonElement)new JsonValue(item)));
		return array;
	}

	/// <summary>
	/// The value held at key, or null when key holds no number, string or bool.
	/// </summary>
	static object Value(JsonObject obj, string key)
	{
		JsonElement element;
		obj.TryGetValue(key, out element);
		JsonValue value = element as JsonValue;
		return value == null ? null : value.value;
	}

	/// <summary>
	/// The values of the array at key (null for an element that is no value); none when key holds
	/// no array.
	/// </summary>
	static List<object> Items(JsonObject obj, string key)
	{
		JsonElement element;
		obj.TryGetValue(key, out element);
		JsonArray array = element as JsonArray;
		return array == null ? new List<object>() : array.items.ConvertAll(item => item is JsonValue ? ((JsonValue)item).value : null);
	}
}
