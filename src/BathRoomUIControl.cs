using UnityEngine;

/// <summary>
/// The bathroom's UI: buttonback shows while the camera is away from its main position.
/// </summary>
public class BathRoomUIControl : MonoBehaviour
{
    public static BathRoomUIControl instance;
    public Transform buttonback;
    public LivingRoomCameraController bathCamera;

    void Awake()
    {
        instance = this;
    }

    public void BackToMainCameraposition()
    {
        if (bathCamera)
        {
            bathCamera.MoveInitPostionIm();
        }
        if (buttonback)
        {
            buttonback.gameObject.SetActive(false);
        }
    }
}
