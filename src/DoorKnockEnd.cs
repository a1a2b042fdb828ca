/*
 * Passes a knock-end call on to the referenced cottage's EndKnock.
 */
using UnityEngine;

public class DoorKnockEnd : MonoBehaviour {

	[SerializeField] private HexCottage _cottage; 
	[SerializeField] private Transform _axis;

    public void KnockEnd() {
        _cottage.EndKnock();
    }
}
