using UnityEngine;

public class MoveBarBell : MonoBehaviour
{
    public bool IsMove;

    public void StartMove()
    {
        throw new System.NotImplementedException();
    }

    public void StopMove()
    {
        throw new System.NotImplementedException();
    }
}
