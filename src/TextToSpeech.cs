/*
 * Wraps a text-to-speech plugin and uses the end of each spoken line, identified by its utterance
 * id, to decide what the listening controller does next. Awake initializes the plugin and
 * subscribes the handlers. Start fetches PlayerListenController.main and applies the saved locale,
 * pitch and rate, and OnInit applies pitch and rate again once the engine reports success.
 * SpeakOut stops Google recognition and starts the talk animation before speaking. OnEndSpeech
 * clears the speaking state, stops the animation and compares the utterance id with the
 * controller's ids to run an action, tell the next story, resume listening or enter repeat mode.
 * With no controller, a PlayerReSpeak utterance restarts listening on an EnglishGLMicController.
 */
using UnityEngine;
using AUP;
using System;

public class TextToSpeech : MonoBehaviour
{
    public delegate void storydelegate();
    /// <summary>
    /// Static, so subscribers hear it from any instance; it is raised only when a finished
    /// utterance matches the controller's story id.
    /// </summary>
    public static event storydelegate tellnextstroy;

    private const string TAG = "[TextToSpeech]: ";

    private TextToSpeechPlugin textToSpeechPlugin;

    private PlayerListenController controller;
    // Use this for initialization
    void Awake()
    {
        textToSpeechPlugin = TextToSpeechPlugin.GetInstance();
        textToSpeechPlugin.SetDebug(0);
        textToSpeechPlugin.Initialize();
        // OnDestroy detaches these same five handlers before shutting the service down.
        textToSpeechPlugin.OnInit += OnInit;
        textToSpeechPlugin.OnChangeLocale += OnSetLocale;
        textToSpeechPlugin.OnStartSpeech += OnStartSpeech;
        textToSpeechPlugin.OnEndSpeech += OnEndSpeech;
        textToSpeechPlugin.OnErrorSpeech += OnErrorSpeech;
    }
    void Start()
    {
        // When main is null the controller stays null, and many branches below change their
        // behaviour on that.
        controller = PlayerListenController.main;

        InitSettingsValue();


    }

    private void InitSettingsValue()
    {
        if (controller)
        {
            // With a controller, the locale comes from the saved TTS_Locale integer, default 0,
            // cast to SpeechLocale; without one English is used.
            OnLocaleSliderChange((SpeechLocale)PlayerPrefs.GetInt("TTS_Locale", 0));
        }
        else
        {
            OnLocaleSliderChange(SpeechLocale.ENGLISH);
        }

        OnPitchSliderChange(PlayerPrefs.GetFloat("TTS_Pitch", 1.0f));
        OnSpeechRateSliderChange(PlayerPrefs.GetFloat("TTS_Rate", 1.0f));
    }

    public void OnLocaleSliderChange(SpeechLocale locale)
    {
        UpdateSpeechLocaleSetting(locale);
    }

    private void UpdateSpeechLocaleSetting(SpeechLocale locale)
    {
        UpdateLocale(locale);
    }

    public void OnPitchSliderChange(float pitch)
    {
        UpdatePitchSetting(pitch);
    }

    private void UpdatePitchSetting(float pitch)
    {
        UpdatePitch(pitch);
    }

    public void OnSpeechRateSliderChange(float speechRate)
    {
        UpdateSpeechRateSetting(speechRate);
    }

    private void UpdateSpeechRateSetting(float speechRate)
    {
        UpdateSpeechRate(speechRate);
    }

    public void OnVolumeSliderChange(float volume)
    {
        UpdateVolumeSetting(volume);
    }

    private void UpdateVolumeSetting(float volume)
    {
        // Every call sends the same value: 0.7 × 15 = 10.5 lies inside 1..15, and the int cast
        // makes it 10.
        volume = 0.7f;
        UpdateVolume((int)Mathf.Clamp(volume * 15, 1, 15));
    }

    public void SpeakOut(string str, string utteranceId = "test-utteranceId")
    {
        if (textToSpeechPlugin.isInitialized())
        {
            Debug.Log(TAG + "-SpeakOut-----");
            if (controller != null)
            {
                // _micctl is read here without a null check, so any controller that reaches this
                // line must have its mic controller set.
                if (controller._micctl.currentSttType == AIGLMicController.STTType.GoogleSTT)
                {
                    controller.STT.StopListening();
                }
                controller._Aniset.SetTalkState(true);
            }

            textToSpeechPlugin.SpeakOut(str, utteranceId);

        }
        else
        {
            //如果初始化失败
            restartListen();
        }
    }

    /// <summary>
    /// Speaks without touching recognition, animation or the controller, and does nothing if the
    /// engine is not initialized.
    /// </summary>
    public void SpeakOutNormal(string str, string utteranceId = "test-utteranceId")
    {
        if (textToSpeechPlugin.isInitialized())
        {
            textToSpeechPlugin.SpeakOut(str, utteranceId);

        }
    }

    public void StopSpeak()
    {
        textToSpeechPlugin.ShutDownTextToSpeechService();
    }

    void OnApplicationPause(bool val)
    {
        if (textToSpeechPlugin != null && textToSpeechPlugin.isInitialized())
        {
            if (val)
            {
                // Broadcast registration is switched only after the engine has initialized.
                textToSpeechPlugin.UnRegisterBroadcastEvent();
            }
            else
            {
                textToSpeechPlugin.RegisterBroadcastEvent();
            }
        }
    }

    private void UpdateLocale(SpeechLocale locale)
    {
        if (textToSpeechPlugin != null)
        {
            textToSpeechPlugin.SetLocale(locale);
        }
    }

    private void UpdatePitch(float pitch)
    {

        textToSpeechPlugin.SetPitch(pitch);
    }

    private void UpdateSpeechRate(float speechRate)
    {
        textToSpeechPlugin.SetSpeechRate(speechRate);
    }

    private void UpdateVolume(int volume)
    {
        textToSpeechPlugin.IncreaseMusicVolumeByValue(volume);
    }

    private void OnInit(int status)
    {
        Dispatcher.GetInstance().InvokeAction(delegate ()
        {

            Debug.Log(TAG + "OnInit status: " + status);
            // Status 1 means a successful init. Only then are pitch and rate applied again, and
            // the US locale is set only when there is no controller.
            if (status == 1)
            {
                if (controller == null)
                {
                    UpdateLocale(SpeechLocale.US);
                }
                UpdatePitch(PlayerPrefs.GetFloat("TTS_Pitch", 1.0f));
                UpdateSpeechRate(PlayerPrefs.GetFloat("TTS_Rate", 1.0f));

            }
            else
            {
            }
        });


    }



    private void OnSetLocale(int status)
    {
        Dispatcher.GetInstance().InvokeAction(delegate ()
        {
            Debug.Log(TAG + " OnSetLocale status: " + status);
            if (status == 1)
            {
            }
        });
    }

    public bool IsSpeaking()
    {
        return textToSpeechPlugin.IsSpeaking();
    }


    private void OnStartSpeech(string utteranceId)
    {
        // Unlike the other callbacks, this one sets isSpeaking directly rather than through the
        // Dispatcher.
        Debug.Log(TAG + "======333==OnStartSpeech===");
        if (controller != null)
        {
            controller.isSpeaking = true;
        }
    }

    private void OnEndSpeech(string utteranceId)
    {
        Dispatcher.GetInstance().InvokeAction(delegate ()
        {

            if (controller != null)
            {
                controller.isSpeaking = false;
                controller._Aniset.SetTalkState(false);
                // Ids are tested in order and the first match wins; any id that matches nothing
                // falls through to restartListen.
                if (utteranceId == controller.utteranceReplyId)
                {
                    // A finished reply runs the controller's action instead of listening again.
                    controller.DOAction();
                }
                else if (utteranceId == controller.storyId)
                {
                    if (tellnextstroy != null)
                    {
                        tellnextstroy();
                    }
                }
                else if (utteranceId == controller.utteranceSubActionId)
                {
                    controller.DOSubAction();
                    // After a sub-action only Baidu mode is told that speech ended.
                    if (controller._micctl.currentSttType == AIGLMicController.STTType.BaiduSTT)
                    {
                        controller.EndOfSpeech();
                    }
                }
                else if (utteranceId == controller.wikiId)
                {
                    controller.behaviour.stateMachine.SetVariable("Reply", 0);
                    controller.isDoAction = false;
                    restartListen();
                }
                else if (utteranceId == "Empty")
                {
                    // In Google mode an Empty utterance restarts nothing here.
                    if (controller._micctl.currentSttType == AIGLMicController.STTType.BaiduSTT)
                    {
                        controller.EndOfSpeech();
                    }
                }
                else if (utteranceId == "NoNetwork")
                {
                    // NoNetwork and repeat ids both set Repeat status and show the stop button;
                    // only the repeat id also signals Baidu that speech ended.
                    controller.currentStatus = PlayerListenStatus.Repeat;
                    controller.SetStopButtonState(true);
                }
                else if (utteranceId == controller.repeatId)
                {
                    controller.currentStatus = PlayerListenStatus.Repeat;
                    controller.SetStopButtonState(true);
                    if (controller._micctl.currentSttType == AIGLMicController.STTType.BaiduSTT)
                    {
                        controller.EndOfSpeech();
                    }
                }
                else
                {
                    restartListen();
                }
            }
            else
            {
                // With no controller, only the PlayerReSpeak utterance acts: it restarts whichever
                // recognizer the English mic controller uses, Baidu through MStartListen and
                // Google through its speech-to-text object.
                Debug.Log("------English----");

                EnglishGLMicController ctl = FindObjectOfType<EnglishGLMicController>();
                if (ctl && utteranceId.Equals("PlayerReSpeak"))
                {
                    if (ctl.currentSttType == EnglishGLMicController.STTType.BaiduSTT)
                    {
                        ctl.MStartListen(0.3f);
                    }
                    else if (ctl.currentSttType == EnglishGLMicController.STTType.GoogleSTT)
                    {
                        ctl.esm.stt.StartListeningNoBeep();
                    }
                }

            }
        });

    }

    private void restartListen()
    {
        if (controller == null)
        {
            return;
        }
        // Google listening restarts only when nothing is speaking, while Baidu always gets
        // EndOfSpeech; in every case the stop button is then turned off.
        if (controller._micctl && controller._micctl.currentSttType == AIGLMicController.STTType.GoogleSTT && !controller.isSpeaking)
        {
            controller.STT.StartListeningNoBeep();
        }
        if (controller._micctl && controller._micctl.currentSttType == AIGLMicController.STTType.BaiduSTT)
        {
            controller.EndOfSpeech();
        }
        controller.SetStopButtonState(false);
    }


    private void OnErrorSpeech(string utteranceId)
    {
        Dispatcher.GetInstance().InvokeAction(delegate ()
        {
            if (controller != null)
            {
                // isSpeaking is cleared before restartListen, so the Google branch there can start
                // listening.
                controller.isSpeaking = false;
            }
            UpdateStatus("Error Speech...");
            // As when speech cannot start, listening resumes.
            restartListen();

            Debug.Log(TAG + "OnErrorSpeech utteranceId: " + utteranceId);


        });

    }

    private void UpdateStatus(string status)
    {
    }

    void OnDestroy()
    {
        textToSpeechPlugin.OnInit -= OnInit;
        textToSpeechPlugin.OnChangeLocale -= OnSetLocale;

        textToSpeechPlugin.OnStartSpeech -= OnStartSpeech;
        textToSpeechPlugin.OnEndSpeech -= OnEndSpeech;
        textToSpeechPlugin.OnErrorSpeech -= OnErrorSpeech;

        textToSpeechPlugin.ShutDownTextToSpeechService();
    }
}
