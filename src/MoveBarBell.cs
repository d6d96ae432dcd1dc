using UnityEngine;
using DG.Tweening;

public class MoveBarBell : MonoBehaviour
{
    public bool IsMove;
    public Vector3 StartPosition;
    public DOTweenPath Path1;
    public Transform BarBellTrans;

    public void StartMove()
    {
        IsMove = true;
        BarBellTrans.gameObject.SetActive(true);
        BarBellTrans.position = StartPosition;
        // The lion lifts the barbell along the path from 0.5 s to 3.5 s and then puts it away.
        BarBellTrans.DOPath(Path1.wps.ToArray(), 3f, PathType.CatmullRom, PathMode.Full3D, 10, Color.red).SetDelay(0.5f).SetAutoKill().OnComplete(StopMove);
    }

    public void StopMove()
    {
        if (IsMove)
        {
            BarBellTrans.DOKill();
            BarBellTrans.gameObject.SetActive(false);
            IsMove = false;
        }
    }
}
