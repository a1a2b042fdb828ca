/*
 * Profile controller that exposes the serialized level set, keeps its object out of editor saves,
 * and destroys it on quit.
 */
#pragma warning disable 1591

using UnityEngine;


public class Profiles : ProfileController<Profiles, Profile>
{
	[SerializeField] LevelSet _levelSet;

	public LevelSet levels{
		get { return _levelSet; }
	}
	
	protected override void Awake()
	{
		base.Awake();
		this.gameObject.hideFlags = HideFlags.DontSaveInEditor;
	}

	void OnApplicationQuit()
	{
		Destroy (this.gameObject);
	}
}
#pragma warning restore 1591
