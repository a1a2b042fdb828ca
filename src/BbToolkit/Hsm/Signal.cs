namespace BbToolkit.Hsm
{
	/// <summary>
	/// Base of the classes that hold a state machine's signal numbers as static fields (each made
	/// by BbToolkitInternals.EventSignal.Define).
	/// </summary>
	public class Signal
	{
	}
}
