/*
 * Flies a small ball from StartPosition along Path1 after a one-second delay. When the flight
 * completes, HideSmallBall hides it and has the scene's PlayerAniController show its own small
 * ball. Stop kills a running flight, so the OnComplete callback never fires and no hand-off
 * happens.
 */
using UnityEngine;
using DG.Tweening;

public class MoveSmallBallControl : MonoBehaviour
{
    public Vector3 StartPosition;
    public DOTweenPath Path1;
    public Transform MoveSmallBallTrans;
    private bool IsMove;
    /// <summary>
    /// Looked up on the first completed flight and kept for every later one.
    /// </summary>
    private PlayerAniController player;

    public void StartMove()
    {
        IsMove = true;
        MoveSmallBallTrans.gameObject.SetActive(true);
        MoveSmallBallTrans.position = StartPosition;
        // The small ball bounces to the dog from 1 s to 2 s; then the dog holds its own small ball.
        MoveSmallBallTrans.DOPath(Path1.wps.ToArray(), 1f, PathType.CatmullRom, PathMode.Full3D, 10, Color.red).SetDelay(1f).SetAutoKill().OnComplete(HideSmallBall);
    }

    private void HideSmallBall()
    {
        MoveSmallBallTrans.gameObject.SetActive(false);
        IsMove = false;
        if (!player)
            player = FindObjectOfType<PlayerAniController>();
        player.ShowSmallBall();
    }

    public void Stop()
    {
        if (IsMove)
        {
            MoveSmallBallTrans.DOKill();
            MoveSmallBallTrans.gameObject.SetActive(false);
            IsMove = false;
        }
    }
}
