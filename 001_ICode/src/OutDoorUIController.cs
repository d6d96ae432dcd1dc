using UnityEngine;

public class OutDoorUIController : MonoBehaviour
{
    public static OutDoorUIController instance;
}
