/*
 * Spawns each listed prefab once, keeps the copies alive across scene loads, then switches to the
 * scene at build index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using System;
using System.Collections.Generic;

public class Initialize : MonoBehaviour
{
    public List<UnityEngine.Object> initializeObjects;
    [FormerlySerializedAs("initializeObjects")]
    public List<GameObject> initializeGameObjects;
    public List<GameObject> initializeFreemiumObjects;

    /// <summary>
    /// Awake runs before Start, so every persistent copy exists before the scene change unloads
    /// this scene.
    /// </summary>
    void Awake()
    {
        initializeGameObjects.ForEach(delegate(GameObject o)
        {
            DontDestroyOnLoad(Instantiate(o));
        });
        initializeFreemiumObjects.ForEach(delegate(GameObject o)
        {
            DontDestroyOnLoad(Instantiate(o));
        });
    }

    void Start()
    {
        SceneManager.LoadScene(1);
    }
}
