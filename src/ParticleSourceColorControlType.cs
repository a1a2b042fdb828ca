/// <summary>
/// The four named ways a particle source's colour can be controlled.
/// </summary>
public enum ParticleSourceColorControlType
{
	Constant,
	RandomBetweenConstants,
	Gradient,
	RandomBetweenGradients
}
