/*
 * Switches to a temporary camera that flies along Path1 for 3 s with an ease-in curve. SetClose
 * hands control back to the main camera 8.5 s after StartMove. StopMove does that at once,
 * cancelling the pending handback and snapping the temporary camera to StartPosition.
 */
using UnityEngine;
using DG.Tweening;
public class MoveCamera : MonoBehaviour {

    public Vector3 StartPosition;
    public DOTweenPath Path1;
    public Camera MainCameraSet;
    public Camera TempCameraSet;
	
   public void StartMove()
    {
        TempCameraSet.transform.position = StartPosition;
        MainCameraSet.enabled = false;
        TempCameraSet.enabled = true;
        TempCameraSet.transform.DOPath(Path1.wps.ToArray(), 3, PathType.CatmullRom, PathMode.Full3D, 10, Color.red).SetEase(Ease.InQuad).SetAutoKill(true);
        Invoke("SetClose",8.5f);
    }

   void SetClose()
   {
       MainCameraSet.enabled = true;
       TempCameraSet.enabled = false;
   }

   public void StopMove()
   {
       this.CancelInvoke();
       TempCameraSet.transform.DOKill();
       TempCameraSet.transform.position = StartPosition;
       MainCameraSet.enabled = true;
       TempCameraSet.enabled = false;
   }
}
