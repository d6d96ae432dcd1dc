/*
 * Plays songs for the sing action. doAction marks the controller busy, enables the stop button,
 * sets Reply to 2 and starts a random clip; a timer set to the clip length calls SongEnd, which
 * stops playback, resumes listening and schedules a return to idle 30 seconds later, which
 * StopInvokeSetIdle can cancel. Next steps through the playlist in order, and StopAll in Singing
 * status stops the audio and every pending timer.
 */
using UnityEngine;

public class SingSong : BaseActionDefinition
{
    public AudioSource source;
    public AudioClip[] playlist;
    /// <summary>
    /// Index of the current clip, so Next continues from a randomly picked song.
    /// </summary>
    private int nextIndex;

    // Use this for initialization
    void Start()
    {
        PlayerListenController.StopAll += stopAll;
    }


    void OnDestroy()
    {
        PlayerListenController.StopAll -= stopAll;
    }

    public override void doAction()
    {
        Debug.Log("---------SingSong----------");
        ListionController.isDoAction = true;
        ListionController.SetStopButtonState(true);
        ListionController.behaviour.stateMachine.SetVariable("Reply", 2);
        RandomPlay();
    }
    private void RandomPlay()
    {
        // playlist must not be empty: Random.Range(0, 0) returns 0 and indexing the empty array
        // throws.
        nextIndex = UnityEngine.Random.Range(0, playlist.Length);
        source.clip = playlist[nextIndex];
        Play();
    }

    private void Play()
    {
        // Restarts from the beginning even when the same clip is already loaded.
        source.time = 0;
        source.Play();
        // SongEnd is scheduled for the clip length, so Stop must cancel it or it would still fire;
        // one still pending from the song before is cancelled here.
        CancelInvoke("SongEnd");
        Invoke("SongEnd", source.clip.length);
    }

    public void Next()
    {
        AudioClip clip = source.clip;

        // A missing clip only logs a warning; the next clip is loaded anyway.
        if (clip == null)
        {
            Debug.LogWarning("No Clip!");
        }

        // Wraps around: with five clips, index 4 moves to 0.
        nextIndex++;
        if (nextIndex >= playlist.Length)
        {
            nextIndex = 0;
        }

        source.clip = playlist[nextIndex];
        Play();
    }

    public override void doMethodByName(string name)
    {
        Invoke(name, 0.5f);
    }

    void stopAll()
    {
        if (ListionController.currentStatus == PlayerListenStatus.Singing)
        {
            print("Music_stopAll");
            ListionController.isDoAction = true;
            ListionController.isDoAction = true;
            Stop();
        }
    }
    public void Stop()
    {
        source.Stop();
        // Clearing every invoke also cancels a pending SongEnd and SetIdleState.
        CancelInvoke();
    }

    void SongEnd()
    {
        ListionController.isDoAction = true;
        ListionController.isDoAction = false;
        source.Stop();
        ListionController.EndOfAction();
        // Thirty seconds after the song ends, Reply returns to 0 and the stop button is disabled.
        Invoke("SetIdleState", 30.0f);
    }
    public override void SetIdleState()
    {
        ListionController.behaviour.stateMachine.SetVariable("Reply", 0);
        ListionController.SetStopButtonState(false);
    }

    public override void StopInvokeSetIdle()
    {
        CancelInvoke("SetIdleState");
    }
}
