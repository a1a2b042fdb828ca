using UnityEngine;

/// <summary>
/// The pointer's state this frame, read from the engine's Input. The left button is also the
/// first finger when the screen is touched; the right button is the mouse's only.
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
		if (action == Action.ButtonLeft && Input.touchCount > 0)
		{
			return Input.GetTouch(0).phase == TouchPhase.Began;
		}
		return Input.GetMouseButtonDown((int)action);
	}

	public static bool Up(Action action)
	{
		if (action == Action.ButtonLeft && Input.touchCount > 0)
		{
			TouchPhase phase = Input.GetTouch(0).phase;
			return phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
		}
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
		if (action == Action.ButtonLeft && Input.touchCount > 0)
		{
			TouchPhase phase = Input.GetTouch(0).phase;
			return phase == TouchPhase.Moved || phase == TouchPhase.Stationary;
		}
		return Input.GetMouseButton((int)action) && !Input.GetMouseButtonDown((int)action);
	}

	/// <summary>
	/// Fingers on the screen; without any, 1 while a mouse button is held and 0 otherwise.
	/// </summary>
	public static int Touches()
	{
		if (Input.touchCount > 0)
		{
			return Input.touchCount;
		}
		return Input.GetMouseButton(0) || Input.GetMouseButton(1) ? 1 : 0;
	}

	/// <summary>
	/// The pointer in screen pixels: the first finger, or the mouse.
	/// </summary>
	public static Vector3 Position()
	{
		if (Input.touchCount > 0)
		{
			Vector2 position = Input.GetTouch(0).position;
			return new Vector3(position.x, position.y, 0f);
		}
		return Input.mousePosition;
	}
}
