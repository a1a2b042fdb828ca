/*
 * Enables or disables behaviours and swaps renderer materials according to the quality level. On
 * enable it applies the active level and then subscribes to MessageSetQuality, so each later
 * change reapplies every QualityItem; disabling unsubscribes.
 */
using System.Collections.Generic;

using UnityEngine;

public class QualityEnabler : MonoBehaviour 
{
	[System.Serializable]
	public class MaterialSetting
	{
		public new Renderer renderer;
		public int materialIndex;
		public Material enabledMaterial;
		public Material disabledMaterial;
		public bool useSharedMaterials = true;

		public void Execute(bool enabledState)
		{
			if(renderer == null)
				return;
			
			// The property returns an array copy, so the edited array is written back below.
			// Shared materials change the asset for every renderer that uses it.
			Material[] materials = useSharedMaterials ? renderer.sharedMaterials : renderer.materials;
			// An index past the end of the array leaves the materials unchanged.
			if(materials.Length > materialIndex)
			{
				materials[materialIndex] = enabledState ? enabledMaterial : disabledMaterial;
			}

			if(useSharedMaterials)
				renderer.sharedMaterials = materials;
			else
				renderer.materials = materials;
		}
	}

	[System.Serializable]
	public class QualityItem
	{
		public bool defaultValue;
		public bool qualityValue;
		public List<Behaviour> behaviours;
		public List<MaterialSetting> materialSettings;
		public bool nonMobileOnly;
		public List<int> qualities;

		public void Execute(int quality)
		{
			behaviours.RemoveAll(b=>b==null);

			// An item uses qualityValue when the level is listed in qualities and defaultValue
			// otherwise, and nonMobileOnly forces false on mobile. Example: with qualities [2],
			// level 2 gives qualityValue.
			bool enabled = ( qualities.Contains(quality) ? qualityValue : defaultValue );
			if(nonMobileOnly && Application.isMobilePlatform && enabled)
				enabled = false;
			behaviours.ForEach( b => b.enabled = enabled );
			materialSettings.ForEach( b => b.Execute(enabled));
		}
	}

	public List<QualityItem> qualityItems;

	void OnEnable()
	{
		UpdateQuality(QualitySettings.GetQualityLevel());
		Messenger.AddListener<MessageSetQuality>(HandleSetQuality, 0);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<MessageSetQuality>(HandleSetQuality);
	}

	void HandleSetQuality(MessageSetQuality message)
	{
		UpdateQuality(message.qualityLevel);
	}

	void UpdateQuality(int quality)
	{
		qualityItems.ForEach(q => q.Execute(quality));
	}
}
