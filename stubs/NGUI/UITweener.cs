// Stand-in for NGUI (Tasharen) tweeners: UITweener, TweenFill and TweenAlpha animating on engine time.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// This stub's Style has only Once, while NGUI's UITweener also offers Loop and PingPong.
    /// </summary>
    public enum Style { Once }

    public Style style = Style.Once;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float mElapsed;

    /// <summary>Puts the tween back at its start and shows the "from" value.</summary>
    public void ResetToBeginning()
    {
        mElapsed = 0f;
        Sample(0f);
    }

    public void PlayForward()
    {
        enabled = true;
    }

    void Update()
    {
        mElapsed += Time.deltaTime;
        float f = duration > 0f ? mElapsed / duration : 1f;
        if (f < 1f)
        {
            Sample(f);
            return;
        }
        Sample(1f);
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    protected abstract void Sample(float factor);

    protected static float Lerp(float from, float to, float f)
    {
        return f >= 1f ? to : f <= 0f ? from : from + (to - from) * f;
    }
}

public class TweenFill : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float factor)
    {
        var sprite = GetComponent<UIBasicSprite>();
        if (sprite != null) sprite.fillAmount = Lerp(from, to, factor);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float factor)
    {
        var rect = GetComponent<UIRect>();
        if (rect != null) rect.alpha = Lerp(from, to, factor);
    }
}
