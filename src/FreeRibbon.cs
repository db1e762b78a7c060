using UnityEngine;

/// <summary>
/// No behaviour of its own.
/// </summary>
public class FreeRibbon : MonoBehaviour
{

    // Use this for initialization
    void Awake () {
    }
}
