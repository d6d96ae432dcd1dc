// Stand-in for NGUI's UICamera (Tasharen): keeps track of the cameras that draw the UI.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> list = new List<UICamera>();

    /// <summary>The UI camera handling input: the first enabled UI camera.</summary>
    public static Camera currentCamera;

    public static Camera mainCamera
    {
        get
        {
            foreach (var c in list)
            {
                if (c != null) return c.GetComponent<Camera>();
            }
            return null;
        }
    }

    static UICamera()
    {
        EngineHost.OnReset += () => { list.Clear(); currentCamera = null; };
    }

    void OnEnable()
    {
        list.Add(this);
        if (currentCamera == null) currentCamera = GetComponent<Camera>();
    }

    void OnDisable()
    {
        list.Remove(this);
        if (currentCamera == GetComponent<Camera>()) currentCamera = mainCamera;
    }
}
