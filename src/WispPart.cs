/// <summary>
/// The wisp's paintable parts. The customize screen casts its selection index to this enum, so the
/// values match WispCustomization's; the names are the keys of the profile's spriteColors.
/// </summary>
public enum WispPart
{
	Wings = 1,
	Flare = 2,
	Trail = 3
}
