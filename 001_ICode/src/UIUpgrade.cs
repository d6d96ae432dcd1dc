using UnityEngine;

public class UIUpgrade : MonoBehaviour
{
    public static UIUpgrade instance;

    public static void Show()
    {
        throw new System.NotImplementedException();
    }
}
