/*
 * Each frame after animation, points the AimIK transform at the pin and targets this object's
 * position.
 */
using UnityEngine;
using RootMotion.FinalIK;

public class AimMove : MonoBehaviour {

    public AimIK aimIK;
    public Transform pin;

	void LateUpdate () {
        aimIK.solver.transform.LookAt(pin.position);
        aimIK.solver.IKPosition = transform.position;
    }
}
