/*
 * Holds an ObjectRegistry reference set in the inspector; no behaviour runs here.
 */
using UnityEngine;

public class ObjectRegistryLoader : MonoBehaviour
{
    //Serializable
    //-------------
    public ObjectRegistry registry;
}
