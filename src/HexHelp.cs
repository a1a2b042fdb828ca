using UnityEngine;
using bbToolkit;

/// <summary>
/// A help sign on the board. Touching it sends MessageShowHelpTile: the camera flies to
/// cameraPosition, looks at target, and shows the help content as it arrives.
/// </summary>
public class HexHelp : HexTile
{
	public Transform target;
	public Transform cameraPosition;
	/// <summary>
	/// The help shown at the sign, scaled with its visibility.
	/// </summary>
	public GameObject content;

	protected override void OnEnable()
	{
		base.OnEnable();
		helpTile = this;
		UpdateHelpVisibility(0f);
	}

	void OnDisable()
	{
		if (helpTile == this)
		{
			helpTile = null;
		}
	}

	void Update()
	{
		// A touch on the board is read as Arena reads it: the closest tile to the point touched.
		Vector3 point;
		if (!Arena.Instance.GameOver && !GameController.InputLocked && UserInput.Down(UserInput.Action.ButtonLeft)
			&& bbCameraUtility.MouseOnPlane(out point, Vector3.up))
		{
			int closest = Arena.Instance.ClosestTile(point);
			if (closest >= 0 && Arena.Instance.Tiles[closest] == this)
			{
				MessageShowHelpTile.Send(this);
			}
		}
	}

	/// <summary>
	/// 0 hides the help, 1 shows it at full size.
	/// </summary>
	public void UpdateHelpVisibility(float visibility)
	{
		content.transform.localScale = Vector3.one * visibility;
		content.SetActive(visibility > 0f);
	}
}
