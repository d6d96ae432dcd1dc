using UnityEngine;

public class UIDance : MonoBehaviour
{
    public void ShowDance()
    {
        throw new System.NotImplementedException();
    }

    public void HideDance()
    {
        throw new System.NotImplementedException();
    }

    public void ButtonRight()
    {
        throw new System.NotImplementedException();
    }
}
