/*
 * Drives a repeat-after-me pet, an English-lesson microphone controller and the SALSA lip-sync
 * faces through a simulated engine that advances only when EngineHost.Step or Run is called. Each
 * test resets the host and, where a microphone is used, feeds it a synthetic 440 Hz burst at 10000
 * samples per second. Objects are built inactive, wired, then activated so their startup sees the
 * wiring. The tests read state back from label text, animator bools, audio source fields and clip
 * samples. Loud finds the recorded take inside a clip, so its sample-index ranges divide by Hz to
 * give seconds.
 */
using System;
using System.Collections.Generic;
using CrazyMinnow.SALSA;
using UnityEngine;
using Xunit;

public class RepeatTests
{
    /// <summary>
    /// Sample rate of every synthetic signal and clip, so an index range such as 4700–5000 means
    /// 0.47–0.5 s.
    /// </summary>
    internal const int Hz = 10000;

    // A 440 Hz tone burst of the given amplitude between two silences, at 10000 Hz.
    internal static float[] Burst(float before, float tone, float after, float amp = 0.5f)
    {
        // The total length truncates to whole samples; Burst(0.5f, 1f, 3f) gives 45000 samples
        // with the tone at indices 5000 to 14999, and every other sample stays at its default
        // zero, which reads as silence.
        var s = new float[(int)((before + tone + after) * Hz)];
        for (int i = (int)(before * Hz); i < (int)((before + tone) * Hz); i++)
            s[i] = amp * Mathf.Sin(2 * Mathf.PI * 440 * i / Hz);
        return s;
    }

    // First and last index of the loud samples at the clip's start: where the take is.
    static (int first, int last) Loud(AudioClip clip)
    {
        // Reads at most the first four seconds (40000 samples), or fewer when the clip is shorter,
        // starting at offset 0.
        var d = new float[Math.Min(clip.samples, 4 * Hz)];
        clip.GetData(d, 0);
        // The 0.1 threshold sits between silence and the tone's peak, so the result bounds the
        // tone; both indices are -1 when nothing in the window is loud.
        int first = Array.FindIndex(d, x => Math.Abs(x) > 0.1f), last = Array.FindLastIndex(d, x => Math.Abs(x) > 0.1f);
        return (first, last);
    }

    // An empty scene whose microphone hears `input`, and the pet.
    static RepeatStateMachine Pet(float[] input, bool withAnimation, out AudioSource src, out Animator anim, out UILabel label)
    {
        // The scene is reset before the new microphone input is set, so the input belongs to the
        // fresh scene and not a previous test's.
        EngineHost.Reset();
        EngineHost.SetMicrophoneInput(input, Hz);
        label = new GameObject("StateLabel").AddComponent<UILabel>();
        var pet = new GameObject("Pet");
        // Kept inactive until every field is assigned, so the components only wake after
        // activation with their references in place.
        pet.SetActive(false);
        src = pet.AddComponent<AudioSource>();
        anim = pet.AddComponent<Animator>();
        var repeat = pet.AddComponent<RepeatStateMachine>();
        repeat.AudioSouceSet = src;
        repeat.statelbl = label;
        if (withAnimation)
        {
            var ani = pet.AddComponent<PlayerAniController>();
            ani.CurrentPlayerType = PlayerAniController.PlayerType.Chihuahua;
            ani.CurrentScene = PlayerAniController.SceneType.Kitchen;
            ani.AudioSet = src;
        }
        pet.SetActive(true);
        return repeat;
    }

    // Steps until the label shows `state` (at most `seconds`); returns the time it did.
    static float Until(UILabel label, string state, float seconds = 10f)
    {
        // Stops on a label match or once the time budget runs out; the assertion then fails with
        // the actual label if the state never came.
        for (float end = Time.time + seconds; label.text != state && Time.time < end;)
            EngineHost.Step();
        Assert.Equal(state, label.text);
        return Time.time;
    }

    [Fact]
    public void RepeatListensToABurstAndPlaysTheTakeBack()
    {
        var repeat = Pet(Burst(0.5f, 1f, 3f), true, out var src, out var anim, out var label);
        EngineHost.Run(0.3f);
        Assert.Equal("PlayAction", label.text);   // waits until the pet can speak
        // The expected sequence below starts with PlayAction and then Idle, which follows once the
        // animator reports its idle state.
        anim.SetState("idle", "Idle");
        var seen = new List<string> { label.text };
        float listenAt = 0, speakAt = 0, idleAt = 0, talk = 0;
        // The first Idle makes seen hold two entries, so only a later state change counts as the
        // return to idle that ends the loop.
        while (idleAt == 0 && Time.time < 10)
        {
            EngineHost.Step();
            // Keeps the peak mouth value seen while the pet speaks, checked after the loop.
            if (label.text == "Speak") talk = Mathf.Max(talk, repeat._TalkValNormal);
            // Only changes of label are recorded, so seen lists consecutive distinct states.
            if (label.text == seen[^1]) continue;
            seen.Add(label.text);
            if (label.text == "Listen")
            {
                listenAt = Time.time;
                Assert.True(anim.GetBool("Listen"));
            }
            else if (label.text == "Speak")
            {
                speakAt = Time.time;
                Assert.False(anim.GetBool("Listen"));
                Assert.True(anim.GetBool("Speak"));
                Assert.True(src.isPlaying);
                Assert.Equal(1.3f, src.pitch);
                var (first, last) = Loud(src.clip);
                // A first loud index near 5000 means the take keeps about 0.5 s of audio from
                // before the burst that triggered listening.
                Assert.InRange(first, 4700, 5000);          // half a second before the trigger
                Assert.InRange(last - first, 9700, 10000);   // the burst's one second
            }
            else if (seen.Count > 2)
                idleAt = Time.time;
        }
        Assert.Equal(new[] { "PlayAction", "Idle", "Listen", "Speak", "Idle" }, seen);
        // Worked number: the 1 s burst plus the 0.8 s of silence gives about 1.8 s from Listen to
        // Speak.
        Assert.InRange(speakAt - listenAt, 1.78f, 1.84f);   // burst + 0.8 s of silence
        // the take (0.5 s + what was heard) plays at pitch 1.3 up to a third of the 0.8 s silence delay before its end
        float play = (0.5f + speakAt - listenAt - 0.8f / 3) / 1.3f;
        // The window allows 0.01 s early and 0.03 s late.
        Assert.InRange(idleAt - speakAt, play - 0.01f, play + 0.03f);
        Assert.False(anim.GetBool("Speak"));
        Assert.True(talk > 0.9f);   // the mouth follows the loud take
        Assert.True(Microphone.IsRecording(null));

        // Disabling shows Stop and stops the microphone; re-enabling returns to Idle and starts
        // recording again.
        repeat.enabled = false;
        Assert.Equal("Stop", label.text);
        Assert.False(Microphone.IsRecording(null));
        repeat.enabled = true;
        Assert.Equal("Idle", label.text);
        Assert.True(Microphone.IsRecording(null));
    }

    // The English lesson's microphone controller (inactive) hearing the burst.
    static EnglishGLMicController EnglishMic()
    {
        EngineHost.Reset();
        EngineHost.SetMicrophoneInput(Burst(0.5f, 1f, 3f), Hz);
        var go = new GameObject("EnglishMic");
        // Inactive, so each test can set fields or add components before the controller wakes.
        go.SetActive(false);
        go.AddComponent<BaiduSTT>();
        return go.AddComponent<EnglishGLMicController>();
    }

    [Fact]
    public void EnglishMicGoesListenRecordPlayAndBackToListenOnceTheTakeIsPlayed()
    {
        var mic = EnglishMic();
        // Supplies the status, record-time and volume texts compared below.
        var ui = LocaleTests.Panel();
        mic.gameObject.SetActive(true);

        var seen = new List<string>();
        float recordAt = 0;
        while (mic._Status != EnglishGLMicController.StatusEnum.PLAY && Time.time < 10)
        {
            EngineHost.Step();
            // Records only label changes, as in the pet test.
            if (seen.Count > 0 && seen[^1] == ui.statusTxt.text) continue;
            seen.Add(ui.statusTxt.text);
            if (mic._Status == EnglishGLMicController.StatusEnum.RECORD)
                recordAt = Time.time;
        }
        Assert.Equal(new[] { "LISTEN", "RECORD", "PLAY" }, seen);
        Assert.Equal(mic._Had_Rec_Secs.ToString(), ui.RecTimeTxt.text);
        Assert.Equal(mic._AvgVol.ToString(), ui.volumeTxt.text);
        // About 0.5 s kept before the trigger plus the 1.8 s of burst and silence gives roughly
        // 2.3 s.
        Assert.InRange(mic._Had_Rec_Secs, 2.28f, 2.34f);
        // From RECORD to PLAY spans the 1 s burst plus the 0.8 s of silence.
        Assert.InRange(Time.time - recordAt, 1.78f, 1.84f);
        Assert.Equal(1.5f, mic.AudioSouceSet.pitch);
        var (first, last) = Loud(mic.AudioSouceSet.clip);
        Assert.InRange(first, 4700, 5000);
        Assert.InRange(last - first, 9700, 10000);
        EngineHost.Run(1f);
        Assert.Equal("PLAY", ui.statusTxt.text);   // MStartPlay readies the take; PLAY holds until it is played
        mic.SendMessage("PlayerLCon_RepeatVoiceDelegate");   // the pet's playback (AIGLMicController.PlayBack)
        // With about 2.31 s recorded, play = (2.31 − 0.267) / 1.5 ≈ 1.36 s at pitch 1.5.
        float playAt = Time.time, play = (mic._Had_Rec_Secs - 0.8f / 3) / 1.5f;
        while (ui.statusTxt.text == "PLAY" && Time.time < playAt + 3)
            EngineHost.Step();
        Assert.Equal("LISTEN", ui.statusTxt.text);
        Assert.InRange(Time.time - playAt, play - 0.01f, play + 0.03f);
        Assert.False(mic.AudioSouceSet.isPlaying);
    }

    [Fact]
    public void EnglishInputControllerListensOnlyWhileThePlayerIsToSpeak()
    {
        var mic = EnglishMic();
        mic.currentSttType = EnglishGLMicController.STTType.BaiduSTT;
        mic.gameObject.AddComponent<EnglishGLIptController>();
        // While this static flag is false, the controller stays in NONE even with the microphone
        // input present.
        EnglishDialogue.isPlayerSpeaking = false;
        mic.gameObject.SetActive(true);
        EngineHost.Run(1f);
        Assert.Equal(EnglishGLMicController.StatusEnum.NONE, mic._Status);
        EnglishDialogue.isPlayerSpeaking = true;
        EngineHost.Step();
        Assert.Equal(EnglishGLMicController.StatusEnum.LISTEN, mic._Status);
        EngineHost.Run(0.7f);
        // Once the flag is set and time runs on, the controller moves from LISTEN to RECORD.
        Assert.Equal(EnglishGLMicController.StatusEnum.RECORD, mic._Status);
    }

    static Salsa3D Face(AudioClip clip, out SkinnedMeshRenderer mouth)
    {
        var face = new GameObject("Face");
        face.SetActive(false);
        var src = face.AddComponent<AudioSource>();
        src.playOnAwake = false;
        src.clip = clip;
        var mesh = new Mesh();
        // The shapes take indices 0–3 in this order, which the index assertion in the first face
        // test checks by name.
        foreach (var shape in new[] { "eyesClosed", "sayLarge", "saySmall", "sayMedium" })
            mesh.AddBlendShapeFrame(shape, 100, null, null, null);
        mouth = face.AddComponent<SkinnedMeshRenderer>();
        mouth.sharedMesh = mesh;
        var salsa = face.AddComponent<Salsa3D>();
        salsa.skinnedMeshRenderer = mouth;
        salsa.audioSrc = src;
        salsa.GetBlendShapes();   // as the editor does before AutoLinkMouth
        salsa.AutoLinkMouth();
        face.SetActive(true);
        return salsa;
    }

    static AudioClip Clip(float seconds, float amp)
    {
        // Mono and not streamed, holding seconds × Hz samples.
        var clip = AudioClip.Create("hello", (int)(seconds * Hz), 1, Hz, false);
        // The whole clip is tone at the given amplitude, with no silence before or after.
        clip.SetData(Burst(0, seconds, 0, amp), 0);
        return clip;
    }

    [Fact]
    public void Salsa3DOpensTheMouthWhileALoudClipPlaysAndClosesItAfter()
    {
        EngineHost.Reset();
        var salsa = Face(Clip(1f, 0.8f), out var mouth);
        Assert.Equal((2, 3, 1), (salsa.saySmallIndex, salsa.sayMediumIndex, salsa.sayLargeIndex));
        salsa.gameObject.SetActive(false);   // hidden and shown again
        salsa.gameObject.SetActive(true);
        salsa.Play();
        EngineHost.Run(0.5f);
        Assert.Equal("Large", salsa.say);
        // Large drives the shape at index 1 to full weight while the small shape at index 2 stays
        // at zero.
        Assert.Equal(100f, mouth.GetBlendShapeWeight(1));
        Assert.Equal(0f, mouth.GetBlendShapeWeight(2));
        Assert.True(salsa.isTalking);
        // By now the one-second clip has ended, so the face must be back at rest with every mouth
        // shape at zero.
        EngineHost.Run(1.5f);
        Assert.Equal("Rest", salsa.say);
        Assert.False(salsa.isTalking);
        Assert.Equal(new[] { 0f, 0f, 0f }, new[] { mouth.GetBlendShapeWeight(1), mouth.GetBlendShapeWeight(2), mouth.GetBlendShapeWeight(3) });
    }

    [Fact]
    public void TheTakeKeepsTheHalfSecondBeforeTheTriggerAcrossTheRingsWrap()
    {
        var repeat = Pet(Burst(3.3f, 0.4f, 3f), false, out var src, out _, out var label);
        repeat._Mic_Max_Rec_Sec = 3;   // the idle ring is 30000 samples; the burst comes at about 3000
        repeat.currentState = RepeatStateMachine.AnimalsStates.Idle;
        // The burst starts at 3.3 s of input, so listening must begin within a few hundredths of a
        // second after it.
        Assert.InRange(Until(label, "Listen"), 3.3f, 3.36f);
        Until(label, "Speak");
        var (first, last) = Loud(src.clip);
        Assert.InRange(first, 4700, 5000);
        // The 0.4 s tone is 4000 samples, so the take holds the whole burst despite the ring
        // wrapping.
        Assert.InRange(last - first, 3700, 4000);
    }

    [Fact]
    public void ListenEndsEarlyBeforeTheClipIsFull()
    {
        // The tone lasts ten seconds and never falls silent, so only the clip's capacity can end
        // listening.
        var repeat = Pet(Burst(0.5f, 10f, 0f), false, out var src, out _, out var label);
        repeat._Mic_Max_Rec_Sec = 3;
        repeat.currentState = RepeatStateMachine.AnimalsStates.Idle;
        float listenAt = Until(label, "Listen");
        // 0.5 s pre-roll + 1.9 s heard + 0.6 s margin reach the 3 s clip while the tone goes on
        Assert.InRange(Until(label, "Speak") - listenAt, 1.88f, 1.94f);
        // Playback of the take has started even though the tone is still going.
        Assert.True(src.isPlaying);
    }

    [Fact]
    public void AVolumeWindowOfAtMost100SamplesReadsAsSilence()
    {
        var repeat = Pet(Burst(0f, 2f, 0f), false, out _, out _, out var label);
        repeat.currentState = RepeatStateMachine.AnimalsStates.Idle;
        EngineHost.Step(0.004f);   // 40 samples recorded
        EngineHost.Step(0.004f);   // 80
        // At 40 and 80 samples the loud tone has not yet moved the pet out of Idle.
        Assert.Equal("Idle", label.text);
        repeat.currentState = RepeatStateMachine.AnimalsStates.Idle;   // the same state again: no new recording
        // A position of 80 shows that setting Idle again did not restart the recording.
        Assert.Equal(80, Microphone.GetPosition(null));
        EngineHost.Step(0.004f);   // 120: the loud tone counts
        Assert.Equal("Listen", label.text);
    }

    static Salsa2D Face2D(AudioClip clip, Sprite[] sprites)
    {
        var go = new GameObject("Face2D");
        go.SetActive(false);
        var salsa = go.AddComponent<Salsa2D>();
        // Uses GetComponent rather than AddComponent, taking the renderer and source the object
        // holds after Salsa2D is added.
        salsa.spriteRenderer = go.GetComponent<SpriteRenderer>();
        salsa.audioSrc = go.GetComponent<AudioSource>();
        salsa.audioSrc.playOnAwake = false;
        salsa.audioSrc.clip = clip;
        (salsa.sayRestSprite, salsa.saySmallSprite, salsa.sayMediumSprite, salsa.sayLargeSprite) = (sprites[0], sprites[1], sprites[2], sprites[3]);
        go.SetActive(true);
        return salsa;
    }

    static Sprite[] Sprites() => new[] { new Sprite("rest"), new Sprite("small"), new Sprite("medium"), new Sprite("large") };

    [Fact]
    public void SalsaPicksTheShapeAndSpriteByTriggerBand()
    {
        EngineHost.Reset();
        var salsa3 = Face(Clip(1f, 0.8f), out _);
        var sprites = Sprites();
        var salsa2 = Face2D(Clip(1f, 0.8f), sprites);
        EngineHost.Step();
        string[] says = { "Rest", "Small", "Medium", "Large" };
        // 0.00049 and 0.0005 sit on either side of the Rest/Small boundary; each value selects the
        // band at the same index.
        float[] averages = { 0.00049f, 0.0005f, 0.003f, 0.0055f };
        for (int band = 0; band < 4; band++)
        {
            salsa3.average = salsa2.average = averages[band];
            EngineHost.Run(0.1f);
            Assert.Equal((says[band], band), (salsa3.say, salsa3.sayIndex));
            Assert.Equal(says[band], salsa2.say);
            Assert.Same(sprites[band], salsa2.spriteRenderer.sprite);
        }
        Assert.Equal(50f, salsa3.sayAmount.sayLarge);   // 5 frames of blend speed 10
        Assert.Equal(0f, salsa3.sayAmount.sayMedium);
        Assert.Equal(10f, SalsaUtility.Lerp3DEyeTracking(8f, 10f, 5f));
    }

    public class Listener : MonoBehaviour
    {
        public List<string> heard = new List<string>();
        /// <summary>
        /// Logs talker name, object name, talking flag and clip name in one string, so the order of
        /// broadcasts is checked exactly.
        /// </summary>
        void Salsa_OnTalkStatusChanged(SalsaStatus status) => heard.Add(status.talkerName + " " + ((Component)status.instance).name + " " + status.isTalking + " " + status.clipName);
    }

    [Fact]
    public void SalsaBroadcastsTheTalkStatusOnlyWhenItChanges()
    {
        EngineHost.Reset();
        var listener = new GameObject("Listener").AddComponent<Listener>();
        var salsa3 = Face(Clip(0.5f, 0.8f), out _);
        var salsa2 = Face2D(Clip(0.5f, 0.8f), Sprites());
        // These talkers get no broadcast settings and are never played, so they add nothing to the
        // listener's list.
        Face(Clip(0.5f, 0.8f), out _).name = "Quiet";   // a second talker of each kind wakes last
        Face2D(Clip(0.5f, 0.8f), Sprites()).name = "Quiet2D";
        salsa3.broadcast = salsa2.broadcast = true;
        salsa3.broadcastReceivers = salsa2.broadcastReceivers = new[] { listener.gameObject };
        EngineHost.Run(0.5f);
        // Nothing is broadcast before playback, since the talk status has not yet changed.
        Assert.Empty(listener.heard);
        salsa3.Play();
        salsa2.Play();
        EngineHost.Run(2f);
        // Each talker broadcasts once when it starts and once when it stops, and nothing more.
        Assert.Equal(new[] { "Face Face True hello", "Face2D Face2D True hello", "Face Face False hello", "Face2D Face2D False hello" }, listener.heard);
    }
}
