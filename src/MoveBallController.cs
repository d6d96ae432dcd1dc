using UnityEngine;
using DG.Tweening;

public class MoveBallController : MonoBehaviour
{
    public Vector3 StartPosition;
    public DOTweenPath Path1;
    public Transform MoveBallTrans;
    private bool IsMove;

    public void StartMove()
    {
        IsMove = true;
        MoveBallTrans.gameObject.SetActive(true);
        MoveBallTrans.position = StartPosition;
        // Thrown 0.5 s into the action; the ball rolls along the path for 1.5 s and is gone at 2 s.
        MoveBallTrans.DOPath(Path1.wps.ToArray(), 1.5f, PathType.CatmullRom, PathMode.Full3D, 10, Color.red).SetDelay(0.5f).SetAutoKill().OnComplete(HideBall);
    }

    private void HideBall()
    {
        MoveBallTrans.gameObject.SetActive(false);
        IsMove = false;
    }

    public void Stop()
    {
        if (IsMove)
        {
            MoveBallTrans.DOKill();
            HideBall();
        }
    }
}
