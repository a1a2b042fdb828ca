/// <summary>
/// The customize screen's sections, in the order of its selection index (0 is the theme).
/// </summary>
public enum WispCustomization
{
	Theme,
	Wings,
	Flare,
	Trail
}
