/*
 * Holds inspector references to the menu screens. Each MenuScreen pairs a root object with objects
 * for in-session and out-of-session states. No logic runs here.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MenuHandler : MonoBehaviour
{
    [System.Serializable]
    public class MenuScreen
    {
        public GameObject gameObject;
        public List<GameObject> gameInSession;
        public List<GameObject> gameOutOfSession;
    }

    public List<GameObject> screens;
    public MenuScreen mainMenu;
    public MenuScreen options;
    public MenuScreen customize;
    public MenuScreen levelSelect;
}
