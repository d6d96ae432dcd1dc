using UnityEngine;

public class MoveBone : MonoBehaviour
{
    public void StartMove()
    {
        throw new System.NotImplementedException();
    }

    public void Stop()
    {
        throw new System.NotImplementedException();
    }
}
