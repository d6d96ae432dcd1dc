/*
 * Times a right-hand pickup sequence from DOTween paths, FinalIK interactions and chained Invoke
 * calls. StartMove flies MoveBoneTrans along Path1's waypoints and turns AimIK on. CatchApple then
 * starts a right-hand interaction with Apple. Each step schedules the next, ending in Reset, which
 * returns Target to its Start pose and calls playerController.ResetAnitype. Stop can run at any
 * point: it cancels pending steps and tweens and restores the same state, and it also parks and
 * deactivates the bone.
 */
using UnityEngine;
using RootMotion.FinalIK;
using DG.Tweening;

public class MoveApple : MonoBehaviour
{

    public Vector3 StartPosition;
    public Vector3 RotationSet;
    public DOTweenPath Path1;

    public Transform MoveBoneTrans;
    PlayerAniController player;
    public InteractionSystem interactionSystem;
    public InteractionObject Apple;
    public InteractionObject Target;
    public SkinnedMeshRenderer BlendShapes;
    public Vector3 DefaultTargetPosition;
    public Quaternion DefaultTargetRotation;

    public PlayerAniController playerController;

    public AimIK AimIKSet;
    public Transform ParentSet;

    void Start()
    {
        // Captures Target's Start world pose. Reset and Stop reparent Target under this object and
        // put it back to these values.
        DefaultTargetPosition = Target.gameObject.transform.position;
        DefaultTargetRotation = Target.gameObject.transform.rotation;
    }

    public void StartMove()
    {
        MoveBoneTrans.gameObject.SetActive(true);
        MoveBoneTrans.position = StartPosition;
        // The path waits 0.5 s and then runs for 1 s, so the bone reaches the last waypoint about
        // 1.5 s after StartMove. That is after CatchApple has fired at 1.2 s.
        MoveBoneTrans.DOPath(Path1.wps.ToArray(), 1f, PathType.CatmullRom, PathMode.Full3D, 10, Color.red).SetDelay(0.5f).SetAutoKill(true);
        // Timeline from StartMove: aim on at 0.3 s, catch at 1.2 s, MoveToMouse at 2.7 s, blend
        // shape open at 3.1 s, bone hidden at 3.2 s, Reset at 3.5 s.
        Invoke("LookAtApple", 0.3f);
        Invoke("CatchApple", 1.2f);
    }

    void LookAtApple()
    {
        AimIKSet.enabled = true;
    }

    void CatchApple()
    {
        AimIKSet.enabled = false;
        // The true interrupt flag lets this interaction replace one already running on the right
        // hand.
        interactionSystem.StartInteraction(FullBodyBipedEffector.RightHand, Apple, true);
        Invoke("MoveToMouse", 1.5f);
    }

    void MoveToMouse()
    {
        //获取动画
        Poser _active_pose = MoveBoneTrans.parent.GetComponent<Poser>();
        //判断是否存在
        if (_active_pose != null)
        {
            // Clearing the parent Poser's poseRoot and weight stops it posing before the hand
            // moves on to Target.
            _active_pose.poseRoot = null;
            _active_pose.weight = 0;
        }

        interactionSystem.StartInteraction(FullBodyBipedEffector.RightHand, Target, true);
        Invoke("OpenMouse", 0.4f);
        Invoke("HideApple", 0.5f);
        Invoke("Reset", 0.8f);
    }

    void OpenMouse()
    {
        // Blend shape index 5 goes to full weight 100; CloseMouse sets it back to 0.
        BlendShapes.SetBlendShapeWeight(5, 100f);
    }

    void CloseMouse()
    {
        BlendShapes.SetBlendShapeWeight(5, 0f);
    }

    void HideApple()
    {
        // Unparenting first stops the bone from following whatever held it during the interaction
        // before it is parked at StartPosition.
        MoveBoneTrans.parent = null;
        MoveBoneTrans.position = StartPosition;
        MoveBoneTrans.rotation = Quaternion.identity;
        CloseMouse();
    }

    void Reset()
    {
        //获取动画
        Poser _active_pose = Target.gameObject.transform.parent.GetComponent<Poser>();
        //判断是否存在
        if (_active_pose != null)
        {
            _active_pose.poseRoot = null;
            _active_pose.weight = 0;
        }

        //设置好位置
        Target.gameObject.transform.parent = this.transform;
        // Target is first put back under this object, then its world pose is set to the values
        // saved in Start.
        Target.gameObject.transform.position = DefaultTargetPosition;
        Target.gameObject.transform.rotation = DefaultTargetRotation;
        //设置爱心
        playerController.ResetAnitype();

    }
    public void Stop()
    {
        // Returns early when AimIKSet or MoveBoneTrans is unassigned or destroyed, since Unity's
        // null check also covers destroyed objects.
        if (AimIKSet == null||this.gameObject == null||MoveBoneTrans == null)
        {
            return;
        }
        //设置看着某个点~
        AimIKSet.enabled = false;
        // CancelInvoke drops every pending step of the chain, so no later step undoes the reset
        // below.
        this.CancelInvoke();
        MoveBoneTrans.DOKill();

        if (Target.gameObject.transform.parent)
        {
            //获取动画
            Poser _active_pose = Target.gameObject.transform.parent.GetComponent<Poser>();
            //判断是否存在
            if (_active_pose != null)
            {
                _active_pose.poseRoot = null;
                _active_pose.weight = 0;
            }
        }
       
        // StopAll ends running interactions. StopAllCoroutines only stops coroutines started on
        // the InteractionSystem component itself.
        interactionSystem.StopAll();
        interactionSystem.StopAllCoroutines();
    
        //设置好位置
        Target.gameObject.transform.parent = this.transform;
        Target.gameObject.transform.position = DefaultTargetPosition;
        Target.gameObject.transform.rotation = DefaultTargetRotation;


        if (MoveBoneTrans.gameObject.transform.parent)
         {
             //获取动画
             Poser _active_pose1 = MoveBoneTrans.gameObject.transform.parent.GetComponent<Poser>();
             //判断是否存在
             if (_active_pose1 != null)
             {
                 _active_pose1.poseRoot = null;
                 _active_pose1.weight = 0;
             }
         }

        // Unlike HideApple, Stop reparents the bone to ParentSet and deactivates it; StartMove
        // reactivates it.
        MoveBoneTrans.parent = ParentSet;
        MoveBoneTrans.position = StartPosition;
        MoveBoneTrans.rotation = Quaternion.identity;
        MoveBoneTrans.gameObject.SetActive(false);
        CloseMouse();

        //设置爱心
        playerController.ResetAnitype();
    }
}
