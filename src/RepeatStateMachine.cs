/*
 * Runs a microphone repeat-back loop as a state machine whose per-state behaviour is found by
 * reflection. Assigning currentState runs the old state's ExitState, binds and caches methods
 * named like Listen_StateUpdate for the new state, then runs its EnterState. Update drives the
 * bound StateUpdate each frame. Idle keeps a looping microphone clip and watches the peak level.
 * Listen keeps recording until a spell of quiet or until the clip length is near, and Speak crops
 * the captured span to the start of that same clip and plays it back. The states share
 * AudioSouceSet.clip and the two recording positions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

public class RepeatStateMachine : MonoBehaviour {


    #region Variables
    //如果平均音量低于此值就会停止录音。
    public float _RecEndThre = 0.02f;
    //如果平均音量高于此值就开始录音。
    public float _RecStaThre = 0.05f;
    /// <summary>
    /// Sample rate in Hz; at 10000, half a second is 5000 samples when Listen rewinds its start.
    /// </summary>
    public int _Mic_Rec_Freq = 10000;
    /// <summary>
    /// Length of the microphone clip in seconds, which with _Mic_Rec_Freq sets its sample count (15
    /// × 10000 = 150000); Idle loops over it as a ring buffer.
    /// </summary>
    public int _Mic_Max_Rec_Sec = 15;

    /// <summary>
    /// Floor of the range used to normalize the talk level; Listen also resets _TalkMaxBound to it.
    /// </summary>
    public float _TalkMinBound;
    public float _TalkMaxBound = 0.1f;
    /// <summary>
    /// Playback level mapped into 0..1 between the two bounds; written only during Speak.
    /// </summary>
    public float _TalkValNormal;
    float _Had_Lis_Secs;
    float _Had_Rec_Secs;
    float _Had_Ply_Secs;
    float _AvgVol;
    /// <summary>
    /// Peak level that jumps up to each new peak but falls by one unit per second, so Speak's talk
    /// value decays smoothly instead of flickering.
    /// </summary>
    public float _AvgVol_Dragged;
    /// <summary>
    /// 平均音量持续低于_RecEndThre此变量会递减，否则会恢复_AvgVol_DurationStart。
    /// </summary>
    public float _AvgVol_Duration = 1f;
    /// <summary>
    /// 平均音量持续低于_RecEndThre后，将会开始计算持续时间，当持续时间大于此变量的值后，就会停止录音。
    /// </summary>
    public float _AvgVol_DurationStart = .8f;

    public AudioSource AudioSouceSet;
    /// <summary>
    /// 状态名的显示文本组件
    /// </summary>
    public UILabel statelbl;
    public enum AnimalsStates { Idle, Listen, Speak, PlayAction, Stop };
    public State state = new State();
    /// <summary>
    /// 方法缓存
    /// </summary>
    private Dictionary<Enum, Dictionary<string, Delegate>> _cache = new Dictionary<Enum, Dictionary<string, Delegate>>();
    /// <summary>
    /// 角色动画控制脚本（自动获取）
    /// </summary>
    PlayerAniController PlayerAni;
    /// <summary>
    /// Window of the newest 256 samples read by CalAvgVol.
    /// </summary>
    float[] m_dataForCalAvgVol = new float[256];


    /// <summary>
    /// Holds the current state key and its three bound actions; they start as DoNothing so the
    /// first transition can call exitState before anything is bound.
    /// </summary>
    public class State {
        public System.Enum currentState;
        public System.Action DoStateUpdate = new System.Action(DoNothing);
        public System.Action enterState = new System.Action(DoNothing);
        public System.Action exitState = new System.Action(DoNothing);
    }
    /// <summary>
    /// 进入当前状态的时间
    /// </summary>
    protected float timeEnteredState;
    [HideInInspector]
    public Enum lastState;
    #endregion

    /// <summary>
    /// Pitch 1.3 makes playback sound higher than the recorded voice by default.
    /// </summary>
    void Start() {
        Application.targetFrameRate = 30;
        if (AudioSouceSet == null)
        {
            AudioSouceSet = GetComponent<AudioSource>();
        }
        SetAudioSourcePitch(1.3f);
        PlayerAni = FindObjectOfType<PlayerAniController>();
    }
    void Update() {
        StateUpdate();
    }
    public Enum currentState {
        get {
            return state.currentState;
        }
        set {
            // Reassigning the same state is a no-op, so enter and exit don't rerun.
            if (Equals(state.currentState, value)) {
                return;
            }

            // Must run before the assignment so lastState records the state being left.
            ChangingState();

            state.currentState = value;
            ConfigureCurrentState();
        }
    }
    /// <summary>
    /// 改变状态前要做的工作
    /// </summary>
    void ChangingState() {
        lastState = state.currentState;
        timeEnteredState = Time.time;
    }
    /// <summary>
    /// 配置并设置动态方法
    /// </summary>
    void ConfigureCurrentState() {
        // state.exitState still holds the previous state's delegate here, so this exits the old
        // state before the new delegates are bound.
        if (state.exitState != null) {
            state.exitState();
        }

        state.DoStateUpdate = ConfigureDelegate("StateUpdate", new System.Action(DoNothing));
        state.enterState = ConfigureDelegate("EnterState", new System.Action(DoNothing));
        state.exitState = ConfigureDelegate("ExitState", new System.Action(DoNothing));

        if (statelbl != null) {
            statelbl.text = state.currentState.ToString();
        }

        if (state.enterState != null) {
            state.enterState();
        }
    }
    T ConfigureDelegate<T>(string methodRoot, T Default) where T : class {
        Dictionary<string, Delegate> stateDels;
        // Cache keys are boxed enum values, which compare by value, so each state's reflection
        // lookups happen once.
        if (!_cache.TryGetValue(state.currentState, out stateDels)) {
            _cache[state.currentState] = stateDels = new Dictionary<string, Delegate>();
        }
        Delegate Del;
        if (!stateDels.TryGetValue(methodRoot, out Del)) {
            // Looks for names such as Speak_EnterState, public or private; a missing method (Stop
            // has no StateUpdate) gets the default, and that default is cached too.
            MethodInfo method = GetType().GetMethod(state.currentState.ToString() + "_" + methodRoot, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            if (method != null) {
                Del = Delegate.CreateDelegate(typeof(T), this, method);
            } else {
                Del = Default as Delegate;
            }
            stateDels[methodRoot] = Del;
        }
        return Del as T;
    }
    void StateUpdate() {
        state.DoStateUpdate();
    }
    static void DoNothing() { }

    /// <summary>
    /// Despite its name, returns the peak absolute sample of the latest window and stores it in
    /// _AvgVol.
    /// </summary>
    float CalAvgVol() {

        int count = m_dataForCalAvgVol.Length;

        // The window ends at the microphone's write position; near the start it is shortened, e.g.
        // position 100 gives lastPos -156, then count 100 read from 0.
        int lastPos = Microphone.GetPosition(null) - m_dataForCalAvgVol.Length;

        if (lastPos < 0) {
            count += lastPos;
            lastPos = 0;
        }
        // While the take plays back, its output is read instead.
        if (Equals(state.currentState, AnimalsStates.Speak)) {
            AudioSouceSet.GetOutputData(m_dataForCalAvgVol, 0);
            count = m_dataForCalAvgVol.Length;
        }
        else if (Microphone.devices.Length != 0) {
            AudioSouceSet.clip.GetData(m_dataForCalAvgVol, lastPos);
        }

        float max = 0;
        // A window of 100 samples or fewer yields a peak of 0.
        if (count > 100) {
            for (int i = 0; i < count; i++) {
                if (max < Mathf.Abs(m_dataForCalAvgVol[i])) {
                    max = Mathf.Abs(m_dataForCalAvgVol[i]);
                }
            }
        }

        // Example: dragged 0.3, new peak 0.1 and deltaTime 0.033 give 0.267; a peak of 0.5 would
        // replace it at once.
        if (_AvgVol_Dragged > max) {
            _AvgVol_Dragged -= Time.deltaTime;
        }
        else {
            _AvgVol_Dragged = max;
        }
        if (_AvgVol_Dragged < 0f) {
            _AvgVol_Dragged = 0f;
        }
        _AvgVol = max;
        return _AvgVol;
    }

    #region 待机状态
    void Idle_EnterState() {
        if (PlayerAni) {
            PlayerAni.SetListenState(false);
            PlayerAni.SetTalkState(false);
        }
        _Had_Lis_Secs = 0;
        _AvgVol = 0;
        _AvgVol_Dragged = 0;
        // Ends any recording and frees the old clip before starting a fresh looping one; errors
        // from destroying it are ignored.
        AudioSouceSet.Stop();
        if (Microphone.IsRecording(null))
            Microphone.End(null);
        try {
            DestroyImmediate(AudioSouceSet.clip);
        } catch { }

        if (Microphone.devices.Length != 0) {
            // The looping clip keeps overwriting itself until speech is detected.
            AudioSouceSet.clip = Microphone.Start(null, true, _Mic_Max_Rec_Sec, _Mic_Rec_Freq);
        }
    }
    void Idle_StateUpdate() {
        CalAvgVol();
        _Had_Lis_Secs += Time.deltaTime;
        // Tracks the latest write position so Listen knows where the trigger happened.
        m_rec_start_pos = Microphone.GetPosition(null);
        if (_AvgVol >= _RecStaThre) {
            currentState = AnimalsStates.Listen;
        }
    }
    void Idle_ExitState() {

    }
    #endregion

    #region 倾听状态
    int m_rec_start_pos;
    int m_rec_end_pos;
    void Listen_EnterState() {
        if (PlayerAni) {
            PlayerAni.SetListenState(true);
        }

        // Listen raises the upper bound to the loudest peak heard, so playback levels normalize
        // against this take.
        _TalkMaxBound = _TalkMinBound;
        _Had_Rec_Secs = 0;
        _AvgVol = 0;
        _AvgVol_Duration = _AvgVol_DurationStart;
        AudioSouceSet.Stop();
        // Starts a non-looping recording from scratch when Idle left none running.
        if (!Microphone.IsRecording(null)) {
            AudioSouceSet.clip = Microphone.Start(null, false, _Mic_Max_Rec_Sec, _Mic_Rec_Freq);
            m_rec_start_pos = 0;
            m_rec_end_pos = 0;
        }
        else {
            // Rewinds the start half a second (_Mic_Rec_Freq / 2 samples) so the onset that
            // crossed the threshold is kept, and credits that 0.5 s to the recorded time.
            m_rec_end_pos = m_rec_start_pos;
            m_rec_start_pos = Microphone.GetPosition(null) - _Mic_Rec_Freq / 2;
            _Had_Rec_Secs = 0.5f;
        }
        // Wraps a negative start around the ring buffer: with 150000 samples, position 2000 gives
        // -3000 and then 147000.
        if (m_rec_start_pos < 0) {
            m_rec_start_pos = AudioSouceSet.clip.samples + m_rec_start_pos;
        }
    }
    void Listen_StateUpdate() {
        CalAvgVol();

        m_rec_end_pos = Microphone.GetPosition(null);
        _Had_Rec_Secs += Time.deltaTime;
        if (_AvgVol > _TalkMaxBound)
            _TalkMaxBound = _AvgVol;
        if (_AvgVol > _RecEndThre) {
            _AvgVol_Duration = _AvgVol_DurationStart;
        }
        else {
            _AvgVol_Duration -= Time.deltaTime;
        }
        // Also ends 0.6 s short of the clip length, 14.4 s by default, before the looping clip
        // would write over the start of the take.
        if (_AvgVol_Duration <= 0 || _Had_Rec_Secs + .6f >= _Mic_Max_Rec_Sec) {
            currentState = AnimalsStates.Speak;
        }
    }
    void Listen_ExitState() {
        if (PlayerAni) {
            PlayerAni.SetListenState(false);
        }
    }
    #endregion

    #region 播放状态
    void Speak_EnterState() {
        if (PlayerAni) {
            PlayerAni.SetTalkState(true);
        }

        _AvgVol = 0;
        _Had_Ply_Secs = 0;
        AudioSouceSet.Stop();
        AudioSouceSet.loop = false;
        AudioSouceSet.mute = false;
        if (Microphone.IsRecording(null)) {
            Microphone.End(null);
            //Crop
            int count = m_rec_end_pos - m_rec_start_pos;
            if (count < 0) count += AudioSouceSet.clip.samples;
            int end_count = AudioSouceSet.clip.samples - m_rec_start_pos;
            int count_1 = count > end_count ? end_count : count;
            int count_2 = count - count_1;

            float[] rec_buffer_all = new float[count];
            float[] rec_buffer_1 = new float[count_1];
            AudioSouceSet.clip.GetData(rec_buffer_1, m_rec_start_pos);
            rec_buffer_1.CopyTo(rec_buffer_all, 0);
            if (count_2 != 0) {
                float[] rec_buffer_2 = new float[count_2];
                AudioSouceSet.clip.GetData(rec_buffer_2, 0);
                rec_buffer_2.CopyTo(rec_buffer_all, rec_buffer_1.Length);
            }
            AudioSouceSet.clip.SetData(rec_buffer_all, 0);

        }
        // The clip keeps its full length; Speak_StateUpdate ends playback by time instead.
        AudioSouceSet.Play();


    }
    void Speak_StateUpdate() {
        CalAvgVol();
        _Had_Ply_Secs = AudioSouceSet.time;
        // Example: bounds 0 and 0.4 with a dragged peak of 0.1 give 0.25.
        _TalkValNormal = Mathf.Clamp01((_AvgVol_Dragged - _TalkMinBound) / (_TalkMaxBound - _TalkMinBound));
        // AudioSource.time counts clip seconds, so pitch doesn't shift this cutoff; stopping a
        // third of _AvgVol_DurationStart early trims part of the quiet that ended the take.
        if (_Had_Ply_Secs >= _Had_Rec_Secs - _AvgVol_DurationStart / 3) {
            currentState = AnimalsStates.Idle;
        }
    }
    void Speak_ExitState() {
        if (PlayerAni) {
            PlayerAni.SetTalkState(false);
        }
        _AvgVol = 0;
        _AvgVol_Dragged = 0;
    }
    #endregion

    #region 触发动作状态
    void PlayAction_EnterState() {
        if (PlayerAni) {
            PlayerAni.SetTalkState(false);
            PlayerAni.SetListenState(false);
        }
        AudioSouceSet.Stop();
    }
    void PlayAction_StateUpdate() {
        // Returns to Idle once the animation controller reports IsCanSpeak.
        if (PlayerAni && PlayerAni.IsCanSpeak()) {
            currentState = AnimalsStates.Idle;
        }
    }
    void PlayAction_ExitState() {

    }
    #endregion


    #region 停止状态
    /// <summary>
    /// Same teardown as Idle, but no new recording is started.
    /// </summary>
    void Stop_EnterState() {
        _Had_Lis_Secs = 0;
        _AvgVol = 0;
        _AvgVol_Dragged = 0;
        AudioSouceSet.Stop();
        if (Microphone.IsRecording(null))
            Microphone.End(null);
        try {
            DestroyImmediate(AudioSouceSet.clip);
        } catch { }
    }
    void OnDisable() {
        // Disabling the component moves it to Stop, which ends the current recording; enabling it
        // again goes back to Idle, which starts a new one.
        currentState = AnimalsStates.Stop;
    }
    void OnEnable() {
        // Only resumes from Stop; while no state has been set yet, enabling changes nothing.
        if (Equals(state.currentState, AnimalsStates.Stop)) {
            currentState = AnimalsStates.Idle;
        }
    }
    #endregion

    /// <summary>
    /// 设置音调
    /// </summary>
    /// <param name="pitch"></param>
    public void SetAudioSourcePitch(float pitch) {
        AudioSouceSet.pitch = pitch;
    }
    /// <summary>
    /// 设置音量
    /// </summary>
    /// <param name="volume"></param>
    public void SetAudioSourceVolume(float volume) {
        AudioSouceSet.volume = volume;
    }


}
