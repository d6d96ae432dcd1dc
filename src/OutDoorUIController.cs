using UnityEngine;

/// <summary>
/// The outdoor UI; UIHUD shows its child Panel_Menu only outdoors.
/// </summary>
public class OutDoorUIController : MonoBehaviour
{
    public static OutDoorUIController instance;

    void Awake()
    {
        instance = this;
    }
}
