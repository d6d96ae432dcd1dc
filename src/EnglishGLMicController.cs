/*
 * Runs a microphone state machine of NONE, LISTEN, RECORD and PLAY on one AudioSource. While
 * listening, the mic records into a looping clip and the write position is tracked. Recording
 * steps back half a second so the onset of speech is kept, then tracks the end position and a
 * silence countdown. Entering PLAY ends the mic and rotates the captured span to the start of the
 * clip. In Baidu mode it also sends those samples to BaiduSTT, whose result raises MatchAnswer or
 * triggers a retry prompt. Update samples peak volume and advances the timers that
 * EnglishGLIptController's checks read.
 */
using System;
using UnityEngine;

/// <summary>
/// 麦克风监听、录音与播放的控制器
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class EnglishGLMicController : MonoBehaviour
{
    /// <summary>
    /// 状态枚举
    /// </summary>
    public enum StatusEnum
    {
        /// <summary>
        /// 没有状态
        /// </summary>
        NONE,
        /// <summary>
        /// 处于监听状态
        /// </summary>
        LISTEN,
        /// <summary>
        /// 处于录音状态
        /// </summary>
        RECORD,
        /// <summary>
        /// 处于播放状态
        /// </summary>
        PLAY
    }

    #region 开放属性
    /// <summary>
    /// 平均音量
    /// </summary>
    public float _AvgVol;

    /// <summary>
    /// Peak volume that decays at one unit per second instead of dropping at once, never below 0;
    /// it feeds _TalkValNormal during playback.
    /// </summary>
    public float _AvgVol_Dragged;

    /// <summary>
    /// 在 _TalkMinBound 和 _TalkMaxBound 中的正规化值（播放时使用）
    /// </summary>
    public float _TalkValNormal;

    /// <summary>
    /// 音量拖曳流动音量大小
    /// </summary>
    public float _AvgVol_Duration = 1;

    /// <summary>
    /// Silence allowance in seconds. _AvgVol_Duration is reset to this whenever the volume exceeds
    /// _RecEndThre during recording, and recording ends when the countdown reaches zero.
    /// </summary>
    public float _AvgVol_DurationStart = 0.8f;

    /// <summary>
    /// 在说话时候的底限
    /// </summary>
    public float _TalkMinBound;

    /// <summary>
    /// 在说话时候遇到（说话的时候当遇到新的高于此高度的声音则被替代）
    /// </summary>
    public float _TalkMaxBound = 0.1f;

    /// <summary>
    /// 录音结束的音量阀
    /// </summary>
	public float _RecEndThre = 0.02f;

    /// <summary>
    /// 录音激发的音量筏
    /// </summary>
	public float _RecStaThre = 0.05f;

    /// <summary>
    /// 已经监听持续时间（单位：秒）
    /// </summary>
	public float _Had_Lis_Secs;

    /// <summary>
    /// 已经录音时间（单位：秒）
    /// </summary>
	public float _Had_Rec_Secs;

    /// <summary>
    /// 已经播放时间（单位：秒）
    /// </summary>
	public float _Had_Ply_Secs;

    /// <summary>
    /// 录音频率
    /// </summary>
	public int _Mic_Rec_Freq = 10000;

    /// <summary>
    /// 录音的最大长度
    /// </summary>
    public int _Mic_Max_Rec_Sec = 15;

    /// <summary>
    /// 真实的状态（不开放在外部运行在外部设置状态的可能性）
    /// </summary>
	public StatusEnum _Status;

    /// <summary>
    /// 播放声音
    /// </summary>
	public AudioSource AudioSouceSet;

    public bool hasAI = false;

    #endregion

    /// <summary>
    /// 匹配正确的事件
    /// </summary>
    public event Action<string> MatchAnswer = delegate { };

    /// <summary>
    /// 语音识别类型（谷歌或百度）
    /// </summary>
    public STTType currentSttType = STTType.GoogleSTT;
    /// <summary>
    /// Taken from the same GameObject in Start if not assigned; Start subscribes to its result and
    /// failure callbacks.
    /// </summary>
    public BaiduSTT baiduStt;

    // ---公用部分---------------------

    public EnglishStudyManager esm;

    /// <summary>
    /// 延迟监听的等待时间
    /// </summary>
    float m_delay_listen = 0;

    /// <summary>
    /// 存储平均音量的临时数组
    /// </summary>
	float[] m_dataForCalAvgVol = new float[256];

    /// <summary>
    /// 录音的起始位置
    /// </summary>
	int m_rec_start_pos;

    /// <summary>
    /// 录音的结束位置
    /// </summary>
	int m_rec_end_pos;

    /// <summary>
    /// BaiduSTT makes MoveAndChangeVoice send recordings to BaiduSTT and lets
    /// EnglishGLIptController drive the cycle; GoogleSTT leaves recognition to
    /// DialogueSpeechToText.
    /// </summary>
    public enum STTType
    {
        Nune,
        GoogleSTT,
        BaiduSTT
    }

    /// <summary>
    /// 计算平均音量
    /// </summary>
    /// <returns></returns>
	private float CalAvgVol()
    {
        // Despite the name, this computes the peak absolute sample of the last 256 samples. In
        // PLAY it reads the output buffer; in LISTEN and RECORD it reads the mic clip just behind
        // the write position. In NONE both volumes are zeroed.
        var mLength = m_dataForCalAvgVol.Length;
        switch (_Status)
        {
            case StatusEnum.NONE:
                _AvgVol = 0;
                _AvgVol_Dragged = 0;
                return _AvgVol;
            case StatusEnum.PLAY:
                AudioSouceSet.GetOutputData(m_dataForCalAvgVol, 0);
                break;
            case StatusEnum.LISTEN:
            case StatusEnum.RECORD:
                // Early in a recording the window shrinks. At mic position 100, tPos is -156, so
                // mLength becomes 100 and reading starts at sample 0.
                int tPos = (UnityEngine.Microphone.GetPosition(null) - m_dataForCalAvgVol.Length);
                if (tPos < 0)
                {
                    mLength += tPos;
                    tPos = 0;
                }
                if (UnityEngine.Microphone.devices.Length != 0)
                {
                    AudioSouceSet.clip.GetData(m_dataForCalAvgVol, tPos);
                }
                break;
        }
        float mVolTemp = 0;
        // Windows of 100 samples or fewer leave the peak at 0, so no volume is reported in the
        // first 100 samples.
        if (mLength > 100)
        {
            for (int i = 0; i < mLength; i++)
            {
                if (mVolTemp < Mathf.Abs(m_dataForCalAvgVol[i]))
                {
                    mVolTemp = Mathf.Abs(m_dataForCalAvgVol[i]);
                }
            }
        }
        // Example: with a dragged value of 0.3, a new peak of 0.1 and 60 fps, the dragged value
        // falls about 0.0167 per frame until it meets the live peak.
        if (_AvgVol_Dragged > mVolTemp)
        {
            _AvgVol_Dragged -= Time.deltaTime;
        }
        else
        {
            _AvgVol_Dragged = mVolTemp;
        }
        if (_AvgVol_Dragged < 0)
        {
            _AvgVol_Dragged = 0;
        }
        _AvgVol = mVolTemp;
        return _AvgVol;
    }

    /// <summary>
    /// 停止
    /// </summary>
	public void MStop()
    {
        if (_Status != StatusEnum.NONE)
        {
            MStartNone();
        }
    }

    /// <summary>
    /// 开始不监听和录音等待操作
    /// </summary>
    public void MStartNone()
    {
        // Stops playback, ends the microphone and destroys the current clip; exceptions from the
        // destroy are caught and ignored.
        _Status = StatusEnum.NONE;
        _AvgVol = 0;
        AudioSouceSet.Stop();
        // 结束录音
        Microphone.End(null);
        // 销毁录音
        try
        {
            Destroy(AudioSouceSet.clip);
        }
        catch
        {
        }
    }

    /// <summary>
    /// 开始监听
    /// </summary>
    /// <param name="delay">Delay.</param>
	public void MStartListen(float delay = 0.3f)
    {
        EnglishDialogue.isPlayerSpeaking = true;
        // Update skips sampling and all timers until this delay has counted down.
        m_delay_listen = delay;
        _Status = StatusEnum.LISTEN;
        _Had_Lis_Secs = 0;
        _AvgVol = 0;
        AudioSouceSet.Stop();
        if (Microphone.IsRecording(null))
        {
            Microphone.End(null);
        }
        try
        {
            DestroyImmediate(AudioSouceSet.clip);
        }
        catch
        {
        }
        if (UnityEngine.Microphone.devices.Length != 0)
        {
            // The looping clip lets listening run for any length inside a _Mic_Max_Rec_Sec buffer.
            // Without a device, the clip stays unassigned after the old one is destroyed.
            AudioSouceSet.clip = Microphone.Start(null, true, _Mic_Max_Rec_Sec, _Mic_Rec_Freq);
        }
    }
    /// <summary>
    /// 开始录音
    /// </summary>
	public void MStartRecord()
    {
        _Status = StatusEnum.RECORD;
        // Resetting to the floor makes the peak of this utterance be tracked from scratch.
        _TalkMaxBound = _TalkMinBound;
        _Had_Rec_Secs = 0;
        _AvgVol = 0;
        _AvgVol_Duration = _AvgVol_DurationStart;
        AudioSouceSet.Stop();
        // If the mic is not running, a fresh non-looping clip starts at sample 0. Normally it is
        // running from listening, so the start moves back half a second from the write position.
        // At 10000 Hz that is 5000 samples, and _Had_Rec_Secs starts at 0.5 to count them.
        if (!Microphone.IsRecording(null))
        {
            AudioSouceSet.clip = Microphone.Start(null, false, _Mic_Max_Rec_Sec, _Mic_Rec_Freq);
            m_rec_start_pos = 0;
            m_rec_end_pos = 0;
        }
        else
        {
            m_rec_end_pos = m_rec_start_pos;
            m_rec_start_pos = Microphone.GetPosition(null) - _Mic_Rec_Freq / 2;	// 半秒
            _Had_Rec_Secs = 0.5f;
        }
        // Wraps a negative start into the looping clip. With 150000 samples (15 s at 10000 Hz) and
        // mic position 2000, the start is 2000 - 5000 = -3000, which becomes 147000.
        if (m_rec_start_pos < 0)
        {
            m_rec_start_pos = AudioSouceSet.clip.samples + m_rec_start_pos;
        }
    }

    /// <summary>
    /// 开始播放
    /// </summary>
	public void MStartPlay()
    {
        // Sets playback state without calling Play. The mic is ended and the samples are rotated
        // only if the mic is still recording.
        _Status = StatusEnum.PLAY;
        _AvgVol = 0;
        _Had_Ply_Secs = 0;
        AudioSouceSet.Stop();
        AudioSouceSet.loop = false;
        AudioSouceSet.mute = false;
        if (UnityEngine.Microphone.IsRecording(null))
        {
            UnityEngine.Microphone.End(null);
            MoveAndChangeVoice();
        }
    }


    /// <summary>
    /// 将录音数据移动到片段开头并送去识别
    /// </summary>
    private void MoveAndChangeVoice()
    {
        Debug.Log(string.Empty);
        // The captured span may wrap past the end of the looping clip. For example, with 150000
        // samples, start 147000 and end 7000: p_dur = -140000 + 150000 = 10000 and p_ee = 3000. So
        // p_ll is 3000 samples from the tail and p_rr is 7000 from the head, joined in that order.
        var p_dur = m_rec_end_pos - m_rec_start_pos;
        if (p_dur < 0) p_dur += AudioSouceSet.clip.samples;
        var p_ee = AudioSouceSet.clip.samples - m_rec_start_pos;
        var p_ll = (p_dur > p_ee) ? p_ee : p_dur;
        var p_rr = (p_dur - p_ll);
        var p_data = new float[p_dur];
        var p_data1 = new float[p_ll];
        AudioSouceSet.clip.GetData(p_data1, m_rec_start_pos);
        p_data1.CopyTo(p_data, 0);
        if (p_rr != 0)
        {
            var p_data2 = new float[p_rr];
            AudioSouceSet.clip.GetData(p_data2, 0);
            p_data2.CopyTo(p_data, p_data1.Length);
        }
        // Writing at offset 0 puts the utterance at the start of the clip; samples beyond p_dur
        // keep older audio.
        AudioSouceSet.clip.SetData(p_data, 0);

        // GoogleSTT sends nothing here; in that mode DialogueSpeechToText recognizes speech
        // through the speech plugin.
        switch (currentSttType)
        {
            case STTType.GoogleSTT:
                break;
            case STTType.BaiduSTT:
                BaiduVoiceToText(p_data);
                break;
        }
    }

    /// <summary>
    /// 百度语音识别方法
    /// </summary>
    /// <param name="data"></param>
    private void BaiduVoiceToText(float[] data)
    {
        baiduStt.VoiceToText(data);
    }



    /// <summary>
    /// 从录音转换到播放条件
    /// </summary>
    /// <returns><c>true</c> if this instance is from record to play; otherwise, <c>false</c>.</returns>
	public bool IsFromRecordToPlay()
    {
        if (_Status == StatusEnum.RECORD)
        {
            // True once silence has used up the allowance, or 0.6 s before the maximum length;
            // with 15 s that is at 14.4 s recorded.
            if (_AvgVol_Duration <= 0 || _Had_Rec_Secs + 0.6f >= _Mic_Max_Rec_Sec)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// 从监听转换到录音条件
    /// </summary>
    /// <returns><c>true</c> if this instance is from listen to record; otherwise, <c>false</c>.</returns>
    public bool IsFromListenToRecord()
    {
        // Uses the raw peak rather than the dragged one; with the defaults, any peak of 0.05 or
        // more starts recording.
        if (_Status == StatusEnum.LISTEN && _AvgVol >= _RecStaThre)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    ///  是否是从播放到监听条件
    /// </summary>
    /// <returns><c>true</c> if this instance is from play to listen; otherwise, <c>false</c>.</returns>
	public bool IsFromPlayToListen()
    {
        // Ends playback a third of the silence allowance before the recorded length. With 0.8 and
        // 3 s recorded, that is 3 - 0.267 = 2.733 s of playback.
        if (_Status == StatusEnum.PLAY && _Had_Ply_Secs >= _Had_Rec_Secs - _AvgVol_DurationStart / 3f)
        {
            return true;
        }
        return false;
    }


    // Update is called once per frame
    void Update()
    {
        if (_Status == StatusEnum.LISTEN && m_delay_listen > 0)
        {
            m_delay_listen -= Time.deltaTime;
            return;
        }
        CalAvgVol();
        switch (_Status)
        {
            case StatusEnum.NONE:
                break;
            case StatusEnum.LISTEN:
                _Had_Lis_Secs += Time.deltaTime;
                // While listening, the current write position is kept as the provisional start
                // that MStartRecord steps back from.
                m_rec_start_pos = Microphone.GetPosition(null);
                break;
            case StatusEnum.RECORD:
                // The end position follows the write head each frame, so MoveAndChangeVoice copies
                // up to the last frame before PLAY.
                m_rec_end_pos = Microphone.GetPosition(null);
                _Had_Rec_Secs += Time.deltaTime;
                if (_AvgVol > _TalkMaxBound)
                {
                    _TalkMaxBound = _AvgVol;
                }
                if (_AvgVol > _RecEndThre)
                {
                    _AvgVol_Duration = _AvgVol_DurationStart;
                }
                else
                {
                    _AvgVol_Duration -= Time.deltaTime;
                }
                break;
            case StatusEnum.PLAY:
                _Had_Ply_Secs = AudioSouceSet.time;
                // Maps dragged volume into 0..1 between the floor and the recorded peak. With
                // floor 0, peak 0.2 and dragged 0.05, the result is 0.25.
                _TalkValNormal = Mathf.Clamp01((_AvgVol_Dragged - _TalkMinBound) / (_TalkMaxBound - _TalkMinBound));
                break;
        }
    }

    void Start()
    {
        // init
        if (AudioSouceSet == null)
        {
            AudioSouceSet = GetComponent<AudioSource>();
        }
        if (baiduStt == null)
        {
            baiduStt = GetComponent<BaiduSTT>();
        }


        baiduStt.STTResultDeleget += BaiduStt_STTResultDeleget;
        baiduStt.STTFailedResultDeleget += BaiduStt_STTFailedResultDeleget;
        InitAudioSouce();

        Debug.Log("---------current---" + currentSttType);
    }

    private static Action<string> tp;
    private void PlayerLCon_RepeatVoiceDelegate()
    {
        Debug.Log("***PlayerLCon_RepeatVoiceDelegate***");
        AudioSouceSet.Play();
    }

    protected virtual void BaiduStt_STTFailedResultDeleget()
    {
        Debug.Log("***BaiduStt_STTFailedResultDeleget***");
        // A failed recognition asks the player to repeat through the study manager's speech
        // output.
        esm.SpeakOut("You can say it again.", "PlayerReSpeak");
    }

    private void InitAudioSouce()
    {

        SetAudioSourcePitch(PlayerPrefs.GetFloat("Repeat_Pitch", 1f));
        SetAudioSourceVolume(PlayerPrefs.GetFloat("Repeat_Volume", 1f));
    }

    protected virtual void BaiduStt_STTResultDeleget(string obj)
    {
        Debug.Log("2222223" + obj + "32222222");
        // An empty result asks for a retry instead of raising MatchAnswer.
        if (!obj.Equals(string.Empty))
        {
            Debug.Log("33333333333");
            // MatchAnswer starts with an empty delegate, so Invoke works even with no subscribers.
            MatchAnswer.Invoke(obj);
        }
        else
        {
            Debug.Log("44444444444");

            esm.SpeakOut("You can say it again.", "PlayerReSpeak");
        }
    }

    public void SetAudioSourcePitch(float pitch)
    {
        pitch = 1.5f;
        AudioSouceSet.pitch = pitch;
    }

    public void SetAudioSourceVolume(float volume)
    {
        AudioSouceSet.volume = volume;
    }
}
