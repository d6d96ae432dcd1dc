/*
 * Walks the scene's PlayerAniController along Path1's waypoints. StartMove records where the
 * player stood; Stop, while a walk is on, kills the tween and puts the player back there. Both
 * endings reset its animation type.
 */
using UnityEngine;
using DG.Tweening;

public class MovePlayer : MonoBehaviour
{
    public DOTweenPath Path1;
    private Vector3 StartPosition;
    private bool IsMove;
    private PlayerAniController player;

    public void StartMove()
    {
        if (!player)
            player = FindObjectOfType<PlayerAniController>();
        IsMove = true;
        StartPosition = player.transform.position;
        // The bear walks the path at an even pace for 6 s; its walk (Anitype 4) ends with it.
        player.transform.DOPath(Path1.wps.ToArray(), 6f, PathType.CatmullRom, PathMode.Full3D, 10, Color.red).SetEase(Ease.Linear).SetAutoKill().OnComplete(EndMove);
    }

    private void EndMove()
    {
        IsMove = false;
        player.ResetAnitype();
    }

    public void Stop()
    {
        if (IsMove)
        {
            player.transform.DOKill();
            // Returns to the position saved by the last StartMove, not to the path's start.
            player.transform.position = StartPosition;
            EndMove();
        }
    }
}
