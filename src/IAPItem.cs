/// <summary>
/// Picks an IAPController product by item; each value has its own static Buy method.
/// </summary>
public enum IAPItem
{
	Premium,
	World02,
	World03,
	World04
}
