/*
 * Records the world position and rotation of every BoxTrriger under this object at Start. After
 * any ResetPosition call it waits two seconds, freezes the boxes as kinematic, and after two more
 * seconds puts the stored poses back. Half a second later it lets physics act on them again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoxControler : MonoBehaviour {

    BoxTrriger[] boxtrrigers;
    List<Vector3> boxtrrigers_transform_pos = new List<Vector3>();
    List<Quaternion> boxtrrigers_transform_qu = new List<Quaternion>();

    void Start () {
        boxtrrigers = transform.GetComponentsInChildren<BoxTrriger>();
        foreach (BoxTrriger box in boxtrrigers)
        {
            boxtrrigers_transform_pos.Add(box.transform.position);
            boxtrrigers_transform_qu.Add(box.transform.rotation);
        }
    }
    public void ResetPosition()
    {
        // Restarting the coroutine means that repeated calls within the 4.5 s sequence push the
        // reset back. Boxes frozen by a cancelled run stay frozen until the new run releases them.
        StopAllCoroutines();
        StartCoroutine(WaitToResetPosition());
    }

    IEnumerator WaitToResetPosition()
    {
        yield return new WaitForSeconds(2f);
        //Set the rigidbody kinematic for prevent the rigidbody swermming
        foreach (BoxTrriger box in boxtrrigers)
            box.GetComponent<Rigidbody>().isKinematic = true;

        yield return new WaitForSeconds(2f);

        //Reset position under all rigidbodys
        int _tag = 0;
        foreach (BoxTrriger box in boxtrrigers)
        {
            // The index only matches because boxtrrigers and both lists keep the order fixed in
            // Start.
            box.transform.position = boxtrrigers_transform_pos[_tag];
            box.transform.rotation = Quaternion.Euler(boxtrrigers_transform_qu[_tag].eulerAngles);
            _tag++;
        }

        yield return new WaitForSeconds(0.5f);
        foreach (BoxTrriger box in boxtrrigers)
            box.GetComponent<Rigidbody>().isKinematic = false;
    }
}
