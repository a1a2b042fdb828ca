/// <summary>
/// The four named choices for where a particle source emits from.
/// </summary>
public enum ParticleSourceEmitType
{
	Volume,
	VolumeShell,
	Base,
	BaseShell
}
