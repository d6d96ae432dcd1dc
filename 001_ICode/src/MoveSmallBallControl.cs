using UnityEngine;

public class MoveSmallBallControl : MonoBehaviour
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
