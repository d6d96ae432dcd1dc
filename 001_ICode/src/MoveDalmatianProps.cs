using UnityEngine;

public class MoveDalmatianProps : MonoBehaviour
{
    /// <summary>
    /// The action whose props are moving.
    /// </summary>
    public int MoveType;

    public void StartMove(int type)
    {
        throw new System.NotImplementedException();
    }

    public void StopMove()
    {
        throw new System.NotImplementedException();
    }
}
