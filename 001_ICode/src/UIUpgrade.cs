using UnityEngine;

/// <summary>
/// The level-up panel.
/// </summary>
public class UIUpgrade : MonoBehaviour
{
    public static UIUpgrade instance;
    public GameObject panel;

    void Awake()
    {
        instance = this;
    }

    public static void Show()
    {
        instance.panel.SetActive(true);
    }
}
