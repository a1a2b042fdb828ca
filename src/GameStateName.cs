/// <summary>
/// Eight state names numbered 0 to 7; None, as 0, is the default.
/// </summary>
public enum GameStateName
{
	None,
	Start,
	MainMenu,
	Options,
	Language,
	Customize,
	LevelSelect,
	Play
}
