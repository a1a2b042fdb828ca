using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the pointer through UserInput and tells every added callback about each press (Down),
/// each release (Up) and, after the Up, a release far enough from its press (Swipe).
/// </summary>
public class BBGesture : MonoBehaviour
{
	public delegate void GestureCallback(BBGestureType gestureType, BBGestureTouch touch);

	/// <summary>
	/// Named sets of arcs, each arc given by its centre angle in degrees (0 is right, 90 up). An
	/// arc reaches arcHalfWidth either side of its centre.
	/// </summary>
	static readonly Dictionary<string, float[]> arcs = new Dictionary<string, float[]>
	{
		{ "LeftRight", new float[] { 180f, 0f } },
	};

	const float arcHalfWidth = 45f;

	public class BBGestureTouch
	{
		public Vector3 downPosition;
		public Vector3 position;

		/// <summary>
		/// The index, in the named arc set, of the arc the press-to-release direction falls in, or
		/// -1 when it falls in none (or the set is unknown). For "LeftRight", 0 is left and 1 right.
		/// </summary>
		public int SwipeDirectionFromArc(string arcName)
		{
			float[] centres;
			if (!arcs.TryGetValue(arcName, out centres))
			{
				return -1;
			}
			Vector3 delta = position - downPosition;
			float angle = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
			for (int i = 0; i < centres.Length; i++)
			{
				if (Mathf.Abs(Mathf.DeltaAngle(angle, centres[i])) <= arcHalfWidth)
				{
					return i;
				}
			}
			return -1;
		}
	}

	/// <summary>
	/// Screen pixels between press and release from which a release also counts as a swipe.
	/// </summary>
	const float swipeDistance = 50f;

	readonly List<GestureCallback> _callbacks = new List<GestureCallback>();
	BBGestureTouch _touch;

	/// <summary>
	/// A callback already added is not added again.
	/// </summary>
	public void AddCallback(GestureCallback callback)
	{
		if (!_callbacks.Contains(callback))
		{
			_callbacks.Add(callback);
		}
	}

	public void RemoveCallback(GestureCallback callback)
	{
		_callbacks.Remove(callback);
	}

	void Update()
	{
		if (UserInput.Down(UserInput.Action.ButtonLeft))
		{
			Vector3 position = UserInput.Position();
			_touch = new BBGestureTouch { downPosition = position, position = position };
			Notify(BBGestureType.Down, _touch);
		}
		if (_touch != null)
		{
			_touch.position = UserInput.Position();
			if (UserInput.Up(UserInput.Action.ButtonLeft))
			{
				BBGestureTouch touch = _touch;
				_touch = null;
				Notify(BBGestureType.Up, touch);
				if ((touch.position - touch.downPosition).magnitude >= swipeDistance)
				{
					Notify(BBGestureType.Swipe, touch);
				}
			}
		}
	}

	/// <summary>
	/// Callbacks may add or remove callbacks while being told: one removed before its turn is not
	/// called, one added is first told about the next gesture.
	/// </summary>
	void Notify(BBGestureType type, BBGestureTouch touch)
	{
		foreach (GestureCallback callback in _callbacks.ToArray())
		{
			if (_callbacks.Contains(callback))
			{
				callback(type, touch);
			}
		}
	}
}
