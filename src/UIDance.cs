using UnityEngine;

/// <summary>
/// The dance panel: shows the dances in turn, each with its music and animator trigger.
/// </summary>
public class UIDance : MonoBehaviour
{
    public DanceType[] dances;
    public SoundControl sound;
    private int current;

    public void ShowDance()
    {
        gameObject.SetActive(true);
        sound.Play(dances[current]);
    }

    public void HideDance()
    {
        sound.Stop();
        gameObject.SetActive(false);
    }

    public void ButtonRight()
    {
        current = (current + 1) % dances.Length;
        if (sound.IsDance)
        {
            sound.Play(dances[current]);
        }
    }
}
