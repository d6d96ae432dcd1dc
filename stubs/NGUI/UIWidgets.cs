// Stand-in for NGUI (Tasharen) widgets: labels, sprites, progress bars, sliders and buttons that hold their values.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public float alpha { get; set; } = 1f;
}

public class UIWidget : UIRect { }

public class UILabel : UIWidget
{
    string mText = "";
    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public abstract class UIBasicSprite : UIWidget
{
    float mFill = 1f;
    public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite { }

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D { get; set; }
}

public class UIProgressBar : UIWidget
{
    float mValue = 1f;
    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

public class UIButton : MonoBehaviour
{
    public bool isEnabled { get; set; } = true;
}

/// <summary>An NGUI callback as the scene wires it (onFinished): here a plain C# callback.</summary>
public class EventDelegate
{
    public delegate void Callback();
    readonly Callback mCall;

    public EventDelegate(Callback call) { mCall = call; }

    public void Execute()
    {
        if (mCall != null) mCall();
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToArray())
        {
            if (d != null) d.Execute();
        }
    }
}
