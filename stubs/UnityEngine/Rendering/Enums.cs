// Stand-in for the Unity engine's rendering enums (headless): text anchors, rendering paths, cubemap faces, texture formats, scale modes, particle space.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft
	}

	public enum RenderingPath
	{
		UsePlayerSettings = -1
	}

	public enum CubemapFace
	{
		PositiveX = 0,
		NegativeX = 1,
		PositiveY = 2,
		NegativeY = 3,
		PositiveZ = 4,
		NegativeZ = 5
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0
	}

	public enum ScaleMode
	{
		StretchToFill
	}

	public enum ParticleSystemSimulationSpace
	{
		Local
	}
}
