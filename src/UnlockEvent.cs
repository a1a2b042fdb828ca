/// <summary>
/// The four named kinds of event that can unlock something.
/// </summary>
public enum UnlockEvent
{
	InitiallyUnlocked,
	StarCount,
	Date,
	IAP
}
