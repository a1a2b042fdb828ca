using UnityEngine;

/// <summary>
/// The pointer's state this frame, read from the engine's mouse input.
/// </summary>
public static class UserInput
{
	public enum Action
	{
		ButtonLeft,
		ButtonRight,
	}

	/// <summary>
	/// Either button went down this frame.
	/// </summary>
	public static bool Down()
	{
		return Down(Action.ButtonLeft) || Down(Action.ButtonRight);
	}

	public static bool Down(Action action)
	{
		return Input.GetMouseButtonDown((int)action);
	}

	public static bool Up(Action action)
	{
		return Input.GetMouseButtonUp((int)action);
	}

	/// <summary>
	/// Either button is held down and did not go down this frame.
	/// </summary>
	public static bool Stay()
	{
		return Stay(Action.ButtonLeft) || Stay(Action.ButtonRight);
	}

	/// <summary>
	/// The button is held down and did not go down this frame.
	/// </summary>
	public static bool Stay(Action action)
	{
		return Input.GetMouseButton((int)action) && !Input.GetMouseButtonDown((int)action);
	}

	/// <summary>
	/// Pointers pressed on the screen: 1 while a mouse button is held, 0 otherwise.
	/// </summary>
	public static int Touches()
	{
		return Input.GetMouseButton(0) || Input.GetMouseButton(1) ? 1 : 0;
	}

	/// <summary>
	/// The pointer in screen pixels.
	/// </summary>
	public static Vector3 Position()
	{
		return Input.mousePosition;
	}
}
