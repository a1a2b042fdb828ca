/*
 * Each frame, limits the orbit camera's input to a rectangle from the screen corner to this
 * object's projected position.
 */
using UnityEngine;

public class OrbitCameraInputArea : MonoBehaviour
{
    //Serializable
    //-------------
    public OrbitCamera orbitCamera;
    public Camera gameCamera;
    
    // Messages
    //--------
    private void Update()
    {
        Vector3 screenPos = gameCamera.WorldToScreenPoint(transform.position);
        // Screen y counts from the bottom, so it is flipped. A point at (800, 300) on a 1080-high
        // screen gives a rect 800 wide and 780 tall.
        orbitCamera.activeInputRectangle = new Rect(0, 0, screenPos.x, Screen.height - screenPos.y);
    }
}
