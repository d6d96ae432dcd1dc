using UnityEngine;
using DG.Tweening;

public class MoveAppleLion : MonoBehaviour
{
    public bool IsMove;
    public Vector3 StartPosition;
    public DOTweenPath Path1;
    public Transform MoveAppleTrans;

    public void StartMove()
    {
        IsMove = true;
        MoveAppleTrans.gameObject.SetActive(true);
        MoveAppleTrans.position = StartPosition;
        // The apple travels to the lion's mouth from 0.5 s to 1.5 s and is eaten there.
        MoveAppleTrans.DOPath(Path1.wps.ToArray(), 1f, PathType.CatmullRom, PathMode.Full3D, 10, Color.red).SetDelay(0.5f).SetAutoKill().OnComplete(StopMove);
    }

    public void StopMove()
    {
        if (IsMove)
        {
            MoveAppleTrans.DOKill();
            MoveAppleTrans.gameObject.SetActive(false);
            IsMove = false;
        }
    }
}
