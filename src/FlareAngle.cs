/*
 * Adds no behavior; only makes a bbFlare component required on its object.
 */
using UnityEngine;

[RequireComponent(typeof(bbFlare))]
public class FlareAngle : MonoBehaviour {

}
