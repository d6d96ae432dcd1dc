using UnityEngine;

public class BathRoomUIControl : MonoBehaviour
{
    public static BathRoomUIControl instance;
    public Transform buttonback;

    public void BackToMainCameraposition()
    {
        throw new System.NotImplementedException();
    }
}
