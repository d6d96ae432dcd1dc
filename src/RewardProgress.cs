using UnityEngine;

/// <summary>
/// Progress toward a reward bubble: the combo count of the level, shown on a progress bar.
/// </summary>
public class RewardProgress : MonoBehaviour
{
    public UIProgressBar bar;
    public int maxValue = 5;
    public int value;

    public void setValue(int value)
    {
        this.value = value;
        if (bar)
        {
            bar.value = Mathf.Clamp01(value / (float)maxValue);
        }
    }
}
