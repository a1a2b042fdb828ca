using UnityEngine;

public class CameraLookAt : MonoBehaviour {
	public Camera mainCamera;
	public Transform lookAtTarget;
	public Transform arenaTarget;
	public Transform menuTarget;
	public OrbitCamera orbit;
	public float blendSpeed = 0.1f;
	public float targetBlendSpeed = 0.1f;
	public float distance = 10;
	public float multiplier = 1;

	private Transform cameraPosition;
	private Transform target;



	void Update () {

		// Only the look-at is applied each frame; the stored pan position and target are not used
		// here.
		mainCamera.transform.LookAt (lookAtTarget);
	}

	void MenuActive(bool setActive)
  {
	  multiplier = 1;
  }
  
	/// <summary>
	/// Sets the camera position and target.
	/// </summary>
	/// <returns><c>true</c>, if the camera was in new position, <c>false</c> otherwise.</returns>
	/// <param name="camPosition">Cam position.</param>
	/// <param name="camTarget">Cam target.</param>
    public bool CameraPan(Transform camPosition, Transform camTarget)
	{
        multiplier = 1;
		// already at position
        if (cameraPosition == camPosition && target == camTarget)
		{
			return false;
		}
        
		cameraPosition = camPosition;
		target = camTarget;

	    return true;
	}

	/// <summary>
	/// Immediately moves the camera to a new position.
	/// </summary>
	/// <returns><c>true</c>, if the camera was in new position, <c>false</c> otherwise.</returns>
	/// <param name="camPosition">Cam position.</param>
	/// <param name="camTarget">Cam target.</param>
    public bool CameraPanImmediate(Transform camPosition, Transform camTarget)
	{
        multiplier = 1;
		// already at position
        if (cameraPosition == camPosition && target == camTarget)
        {
            return false;
        }

        cameraPosition = camPosition;
        target = camTarget;

		// camera start position
		mainCamera.transform.position = cameraPosition.position;
		mainCamera.transform.LookAt(target);

        return true;

	}
    
	/// <summary>
	/// remove the camera target and position
	/// </summary>
	/// <returns><c>true</c>, if the target and position were cleared, <c>false</c> otherwise.</returns>
	/// <param name="camPosition">Cam position.</param>
	/// <param name="camTarget">Cam target.</param>
    public bool CameraPanClear(Transform camPosition, Transform camTarget)
    {
        // Clears if either the position or the target matches the current one, not only when both
        // match.
        if (cameraPosition != camPosition && target != camTarget)
        {
            return false;
        }

        cameraPosition = null;
        target = null;

        return true;
    }
}
