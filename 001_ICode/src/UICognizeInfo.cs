using UnityEngine;

public class UICognizeInfo : MonoBehaviour
{
    public static UICognizeInfo instance;

    public static UICognizeInfo Instance()
    {
        throw new System.NotImplementedException();
    }

    public bool IsCognizeSpeak()
    {
        throw new System.NotImplementedException();
    }
}
