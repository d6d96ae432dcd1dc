/*
 * Flies a bone from StartPosition along Path1 after a 0.5 s delay. When the flight completes,
 * HideBone hides it and has the scene's PlayerAniController show its own bone. Stop kills a
 * running flight, so the OnComplete callback never fires and no hand-off happens.
 */
using UnityEngine;
using DG.Tweening;

public class MoveBone : MonoBehaviour
{
    public Vector3 StartPosition;
    public DOTweenPath Path1;
    public Transform MoveBoneTrans;
    private bool IsMove;
    /// <summary>
    /// Looked up on the first completed flight and reused afterwards.
    /// </summary>
    private PlayerAniController player;

    public void StartMove()
    {
        IsMove = true;
        MoveBoneTrans.gameObject.SetActive(true);
        MoveBoneTrans.position = StartPosition;
        // The bone flies to the dog from 0.5 s to 1.5 s; then the bone in its mouth takes over.
        MoveBoneTrans.DOPath(Path1.wps.ToArray(), 1f, PathType.CatmullRom, PathMode.Full3D, 10, Color.red).SetDelay(0.5f).SetAutoKill().OnComplete(HideBone);
    }

    private void HideBone()
    {
        MoveBoneTrans.gameObject.SetActive(false);
        IsMove = false;
        if (!player)
            player = FindObjectOfType<PlayerAniController>();
        player.ShowHandBone();
    }

    public void Stop()
    {
        if (IsMove)
        {
            MoveBoneTrans.DOKill();
            MoveBoneTrans.gameObject.SetActive(false);
            IsMove = false;
        }
    }
}
