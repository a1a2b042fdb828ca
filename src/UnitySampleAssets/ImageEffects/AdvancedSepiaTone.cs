/*
 * Applies a sepia tint to each rendered frame, also in edit mode, by passing the effect strength
 * and tint vector to the inherited material and blitting through it.
 */
using UnityEngine;

namespace UnitySampleAssets.ImageEffects
{
	[ExecuteInEditMode]
	[AddComponentMenu("Image Effects/Color Adjustments/Advanced Sepia Tone")]
	public class AdvancedSepiaTone : ImageEffectBase
	{
		public float effect = 1f;
		public Vector4 color = new Vector4(0.191f, -0.054f, -0.221f, 0f);

		private void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			material.SetFloat("_Effect", effect);
			material.SetVector("_Color", color);
			Graphics.Blit(source, destination, material);
		}
	}
}
