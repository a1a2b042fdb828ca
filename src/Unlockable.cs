/// <summary>
/// The three named kinds of thing that can be unlocked.
/// </summary>
public enum Unlockable
{
	Theme,
	Sprite,
	Face
}
