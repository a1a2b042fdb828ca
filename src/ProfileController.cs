using PelviVio;
using UnityEngine;

/// <summary>
/// The scene object that owns the current profile. Its Awake loads the profile saved in slot 0
/// (PlayerPrefs key "profile0", the profile's JSON), or makes a fresh one when none is saved. The
/// profile stays current while its controller lives (the scene keeps it across loads); another
/// controller waking meanwhile keeps it, and one waking after it was destroyed loads again.
/// </summary>
public class ProfileController<TController, TProfile> : MonoBehaviour
	where TController : ProfileController<TController, TProfile>
	where TProfile : ProfileData, new()
{
	const string PrefsKey = "profile";

	static TProfile _currentProfile;
	static ProfileController<TController, TProfile> _owner;

	/// <summary>
	/// Null until a controller has woken.
	/// </summary>
	public static TProfile CurrentProfile
	{
		get { return _currentProfile; }
	}

	public static bool HasCurrentProfile
	{
		get { return _currentProfile != null; }
	}

	protected virtual void Awake()
	{
		if (_owner == null)
		{
			_owner = this;
			_currentProfile = LoadProfile(0);
		}
	}

	static TProfile LoadProfile(int index)
	{
		TProfile profile = new TProfile();
		profile.Initialize(index);
		string json = PlayerPrefs.GetString(PrefsKey + index, string.Empty);
		if (!string.IsNullOrEmpty(json))
		{
			profile.FromJsonObject((JsonObject)JsonElement.Parse(json));
		}
		return profile;
	}

	public static void SaveCurrentProfile()
	{
		if (_currentProfile != null)
		{
			SaveProfile(_currentProfile);
		}
	}

	/// <summary>
	/// Writes the profile's JSON to its slot's key.
	/// </summary>
	public static void SaveProfile(TProfile profile)
	{
		PlayerPrefs.SetString(PrefsKey + profile.index, profile.ToJsonObject().ToString());
		PlayerPrefs.Save();
	}
}
