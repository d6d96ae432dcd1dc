using UnityEngine;

/// <summary>
/// Plays a dance: its music on loop and its animator trigger on the pet; IsDance while dancing.
/// </summary>
public class SoundControl : MonoBehaviour
{
    public bool IsDance;
    public AudioSource music;
    public Animator player;

    public void Play(DanceType dance)
    {
        music.clip = dance.bgm;
        music.loop = true;
        music.Play();
        player.SetTrigger(dance.Dancename);
        IsDance = true;
    }

    public void Stop()
    {
        music.Stop();
        IsDance = false;
    }
}
