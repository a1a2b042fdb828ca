/// <summary>
/// What a BBGesture reports: a press, a release, and a release far enough from its press.
/// </summary>
public enum BBGestureType
{
	Down,
	Up,
	Swipe,
}
