/*
 * Holds inspector references to an ObjectRegistry and the GameLocalization asset, with no
 * behaviour of its own.
 */
using UnityEngine;

public class GameInitializer : MonoBehaviour
{
    public ObjectRegistry objectRegistry;
    public GameLocalization localization;
}
