/// <summary>
/// The four named shapes a particle source can have.
/// </summary>
public enum ParticleSourceShape
{
	Sphere,
	Hemisphere,
	Cone,
	Box
}
