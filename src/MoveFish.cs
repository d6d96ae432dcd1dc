/*
 * Plays a one-shot fish throw. StartMove shows the fish at StartPosition, waits 1.5 s, then moves
 * it along Path1's waypoints while adding RotationSet over 0.6 s. On arrival the fish is hidden
 * and the player shows a fish in hand. Stop cancels a throw in progress.
 */
using UnityEngine;
using DG.Tweening;

public class MoveFish : MonoBehaviour {

    public Vector3 StartPosition;
    public Vector3 RotationSet;
    public DOTweenPath Path1;
    public Transform MoveFishTrans;
    private bool IsMove;
    private PlayerAniController player;

    public void StartMove()
    {
        IsMove = true;

        MoveFishTrans.gameObject.SetActive(true);

        MoveFishTrans.position = StartPosition;
        // Zeroing first means RotationSet, added in LocalAxisAdd mode, always starts from the same
        // orientation.
        MoveFishTrans.localRotation = Quaternion.Euler(Vector3.zero);

        MoveFishTrans.DOPath(Path1.wps.ToArray(), 0.6f, PathType.CatmullRom, PathMode.Full3D, 10, Color.red).SetDelay(1.5f).SetAutoKill().OnComplete(HideFish);
        MoveFishTrans.DORotate(RotationSet, 0.6f, RotateMode.LocalAxisAdd).SetDelay(1.5f).SetAutoKill();
    }

	private void HideFish()
	{
        MoveFishTrans.gameObject.SetActive(false);
        if (player)
        {
            player.ShowHandFish();
        }
        else
        {
            // The player is looked up on the first completion and then cached.
            player = FindObjectOfType<PlayerAniController>();
            player.ShowHandFish();
        }
        IsMove = false;
    }

    public void Stop()
    {
        if (IsMove)
        {
            // Killing without completing also drops OnComplete, so ShowHandFish is not called
            // after Stop.
            MoveFishTrans.DOKill();
            MoveFishTrans.gameObject.SetActive(false);
            IsMove = false;
        }
    }
}
