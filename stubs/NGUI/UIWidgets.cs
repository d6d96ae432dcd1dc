// Stand-in for NGUI (Tasharen) widgets: labels, sprites, progress bars, sliders and buttons that hold their values.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    float mAlpha = 1f;
    public virtual float alpha { get { return mAlpha; } set { mAlpha = value; } }
}

public class UIWidget : UIRect
{
    Color mColor = new Color(1f, 1f, 1f, 1f);
    public int width = 100;
    public int height = 100;
    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
}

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

public class UISprite : UIBasicSprite
{
    public string spriteName = "";
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D { get; set; }
}

public class UIProgressBar : UIWidget
{
    float mValue = 1f;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UISlider : UIProgressBar { }

public class UIButton : MonoBehaviour
{
    bool mEnabled = true;
    public virtual bool isEnabled { get { return mEnabled; } set { mEnabled = value; } }
}

/// <summary>An NGUI callback as the scene wires it (onFinished, onChange): here a plain C# callback.</summary>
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
