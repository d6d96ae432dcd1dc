/*
 * Once, 0.2 s after Start, points the AimIK transform at the pin and targets this object's
 * position.
 */
using UnityEngine;
using RootMotion.FinalIK;

public class AimMoveOnce : MonoBehaviour
{

    public AimIK aimIK;
    public Transform pin;

    void Start()
    {
        Invoke("SetDelay",0.2f);
    }
    void SetDelay()
    {
        aimIK.solver.transform.LookAt(pin.position);
        aimIK.solver.IKPosition = transform.position;
    }
}
