/*
 * On Awake, when spawnOnAwake is set and a prototype name is given, spawns that ObjectFactory
 * prototype as a child at this transform's local origin.
 */
using UnityEngine;

public class ObjectFactorySpawner : MonoBehaviour
{
    //Serializable
    //-------------
    public string objectFactoryPrototype;

    public bool spawnOnAwake;

    //Unity
    //------

    void Awake()
    {
        if(spawnOnAwake && !string.IsNullOrEmpty(objectFactoryPrototype))
        {
            ObjectFactory.Prefetch(objectFactoryPrototype).Parent(transform).LocalPosition(Vector3.zero).Spawn();
        }
    }
}
