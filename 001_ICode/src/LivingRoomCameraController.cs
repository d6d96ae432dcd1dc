using UnityEngine;

public class LivingRoomCameraController : MonoBehaviour
{
    public static LivingRoomCameraController main;
    public static bool isDrag;
    public bool CanMove;

    public void StopCameraMove(bool stop)
    {
        throw new System.NotImplementedException();
    }

    public void MoveInitPostion()
    {
        throw new System.NotImplementedException();
    }

    public void MoveInitPostionIm()
    {
        throw new System.NotImplementedException();
    }

    public void SetCameraState(bool state)
    {
        throw new System.NotImplementedException();
    }
}
