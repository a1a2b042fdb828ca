/// <summary>
/// Bits of HexTile.flags.
/// </summary>
[System.Flags]
public enum Flags : uint
{
	/// <summary>
	/// The tile never moves, even when it is movable.
	/// </summary>
	Static = 1,
}
