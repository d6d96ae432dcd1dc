/*
 * Pushes its own rigidbody with an explosion force at its position, then asks the parent
 * BoxControler to schedule restoring every box.
 */
using UnityEngine;
using DG.Tweening;

public class BoxTrriger : MonoBehaviour {
    Rigidbody rigid;
    BoxControler boxcontroller;
    public float radius = 1f;
    public float power = 0.1f;

    // Use this for initialization
    void Start () {
        rigid = GetComponent<Rigidbody>();
        boxcontroller = GetComponentInParent<BoxControler>();
    }

    public void GiveBoxForce()
    {
        rigid.AddExplosionForce(200f, transform.position, 5f, 3f);
        boxcontroller.ResetPosition();
    }
}
