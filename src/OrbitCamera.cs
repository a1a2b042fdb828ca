using UnityEngine;

/// <summary>
/// Keeps its own transform on a sphere around orbitPosition, orbitDistance away, looking at it.
/// While enabled, a left-button drag that starts inside activeInputRectangle turns the view
/// (horizontal movement turns around the vertical axis, vertical movement tilts it). The first
/// change away from the recentred view tells GameController.OnCameraChange; Recenter puts the
/// default view back at once, whether enabled or not, and tells GameController.OnCameraReset.
/// </summary>
public class OrbitCamera : MonoBehaviour
{
	public Rect activeInputRectangle;
	public float orbitDistance = 10f;
	public float orbitDistanceDefault = 10f;
	public Vector3 orbitPosition;

	/// <summary>Tilt below the horizon and turn of the recentred view, in degrees.</summary>
	const float defaultPitch = 45f;
	const float defaultYaw = 0f;
	const float minPitch = 10f;
	const float maxPitch = 85f;
	const float degreesPerPixel = 0.25f;

	float _pitch;
	float _yaw;
	Vector3 _centre;
	bool _dragging;
	Vector3 _lastPointer;
	bool _changeReported;

	void Awake()
	{
		_pitch = defaultPitch;
		_yaw = defaultYaw;
		_centre = orbitPosition;
	}

	public void Recenter()
	{
		orbitDistance = orbitDistanceDefault;
		_pitch = defaultPitch;
		_yaw = defaultYaw;
		_centre = orbitPosition;
		_dragging = false;
		Place();

		_changeReported = false;
		GameController.Instance.OnCameraReset();
	}

	void Update()
	{
		if (UserInput.Down(UserInput.Action.ButtonLeft) && activeInputRectangle.Contains(UserInput.Position()))
		{
			_dragging = true;
			_lastPointer = UserInput.Position();
		}

		if (_dragging && UserInput.Stay(UserInput.Action.ButtonLeft))
		{
			Vector3 pointer = UserInput.Position();
			Vector3 delta = pointer - _lastPointer;
			_lastPointer = pointer;

			_yaw += delta.x * degreesPerPixel;
			_pitch = Mathf.Clamp(_pitch - delta.y * degreesPerPixel, minPitch, maxPitch);
		}

		if (UserInput.Up(UserInput.Action.ButtonLeft))
		{
			_dragging = false;
		}

		Place();

		if (!_changeReported && !IsRecentred)
		{
			_changeReported = true;
			GameController.Instance.OnCameraChange();
		}
	}

	bool IsRecentred
	{
		get
		{
			return _pitch == defaultPitch && _yaw == defaultYaw && orbitDistance == orbitDistanceDefault
				&& (orbitPosition - _centre).sqrMagnitude == 0;
		}
	}

	void Place()
	{
		transform.rotation = Quaternion.Euler(_pitch, _yaw, 0);
		transform.position = orbitPosition - transform.TransformDirection(Vector3.forward) * orbitDistance;
	}
}
