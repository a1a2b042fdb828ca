/// <summary>
/// The four named ways a particle source's numeric setting can be controlled.
/// </summary>
public enum ParticleSourceNumberControlType
{
	Constant,
	RandomBetweenConstants,
	Curve,
	RandomBetweenCurves
}
