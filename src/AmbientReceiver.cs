/*
 * Each enabled receiver asks AmbientProbe.Test every physics step for its probe. When the probe
 * changes, the source setter writes the new cubemap and average texture into each material's
 * second channels and sets _lerpTime to 1. FixedUpdate then lowers _lerp by lerpSpeed per step
 * and, once it reaches zero, copies the second channels into the first and sets _lerp back to 1.
 * On the first assignment, or on a message from the probe, both channels are set directly without
 * a fade.
 */
using UnityEngine;

public class AmbientReceiver : MonoBehaviour 
{
	public const float lodDistance = 30 * 30;
	/// <summary>
	/// From 1, _lerpTime drops below zero on the 13th step, and that step does the copy.
	/// </summary>
	public const float lerpSpeed = 0.08f;
	
	/// <summary>
	/// An entry is removed only when the object's own active flag is off.
	/// </summary>
	public static AmbientReceiver[] receivers = null;
	
	public AmbientProbe _source;
	public Texture2D _ambient;
	
	private string reflectionChannel = "_cube1";
	private string reflectionChannel2 = "_cube2";
	private string ambientChannel = "_ambient1";
	private string ambientChannel2 = "_ambient2";
	/// <summary>
	/// A value of 1 starts a fade; below zero means idle.
	/// </summary>
	private float _lerpTime;
	
	public bool useLocal = true;
	public AmbientReceiverUpdateMode _updateMode = AmbientReceiverUpdateMode.Full;
	
	void OnEnable()
	{		
		receivers = bbArrayUtility<AmbientReceiver>.AppendedUniqueReference(receivers, this);
	}
	
	void OnDisable()
	{
		if(gameObject.activeSelf){
			//deactivating child.
			return;
		} 
		receivers = bbArrayUtility<AmbientReceiver>.RemovedReferences(receivers, this);
	}
	
	void OnBecameInvisible()
	{
		_updateMode = AmbientReceiverUpdateMode.Off;
	}
	
	void OnBecameVisible()
	{
		_updateMode = AmbientReceiverUpdateMode.Full;
	}
	
	void FixedUpdate()
	{
		AmbientProbe.Test(this);
		
		// Idle, so only the probe test runs.
		if(_lerpTime < 0)
			return;
			
		_lerpTime -= lerpSpeed;
		
		foreach(Material m in GetComponent<Renderer>().materials)
		{
			if(_lerpTime > 0)
			{
				if(m.HasProperty("_lerp"))
				{
					m.SetFloat("_lerp", _lerpTime);
				}
			}
			else
			{
				if(m.HasProperty(reflectionChannel) && m.HasProperty(reflectionChannel2))
				{
					m.SetTexture(reflectionChannel, m.GetTexture(reflectionChannel2));
				}
				
				if(m.HasProperty(ambientChannel) && m.HasProperty(ambientChannel2))
				{
					m.SetTexture(ambientChannel, m.GetTexture(ambientChannel2));
				}
				
				if(m.HasProperty("_lerp"))
				{
					m.SetFloat("_lerp", 1f);
				}
			}
		}
	}
	
	public AmbientProbe source 
	{
		get { return _source; }
		set {
			// A null previous source means nothing to fade from.
			bool init = (_source == null);
			_source = value;
			UpdateMap(init);
		}
	}
	
	/// <summary>
	/// Called by AmbientProbe through SendMessage and treated as an initial assignment.
	/// </summary>
	void UpdateMap()
	{
		UpdateMap(true);
	}
	
	void UpdateMap(bool argInitial)
	{
		Material[] mats = GetComponent<Renderer>().materials;
		
		if(_source != null && _source.ambient != null)
		{
			foreach(Material m in mats)
			{
				if(reflectionChannel2.Length > 0 && m.HasProperty(reflectionChannel2))
				{
					m.SetTexture(reflectionChannel2, _source.ambient);
				}
				
				if(ambientChannel2.Length > 0 && m.HasProperty(ambientChannel2))
				{
					m.SetTexture(ambientChannel2, source._ambientCube);
				}
				
				if(argInitial)
				{
					if(reflectionChannel.Length > 0 && m.HasProperty(reflectionChannel))
					{
						m.SetTexture(reflectionChannel, _source.ambient);
					}
					
					if(ambientChannel2.Length > 0 && m.HasProperty(ambientChannel))
					{
						m.SetTexture(ambientChannel, source._ambientCube);
					}
				}
			}
			
			// 0 makes the next FixedUpdate finish at once; 1 starts the fade.
			_lerpTime = argInitial ? 0f : 1f;
		}
	}
}
