/// <summary>
/// Five named choices numbered 0 to 4; None, as 0, is the default.
/// </summary>
public enum CameraFadeAction
{
	None,
	BlockOnAwake,
	FadeInOnAwake,
	FadeOutOnAwake,
	Managed
}
