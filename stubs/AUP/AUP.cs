// Stand-in for AUP (Android Ultimate Plugin) speech recognizer and text-to-speech: printed speech, host-fed phrases, engine time.
using System;
using UnityEngine;

public enum SpeechLocale { ENGLISH = 0, US = 1 }

namespace AUP
{
    public enum SpeechRecognizerError
    {
        ERROR_NETWORK_TIMEOUT = 1, ERROR_NETWORK = 2, ERROR_AUDIO = 3, ERROR_SERVER = 4, ERROR_CLIENT = 5,
        ERROR_SPEECH_TIMEOUT = 6, ERROR_NO_MATCH = 7, ERROR_RECOGNIZER_BUSY = 8, ERROR_INSUFFICIENT_PERMISSIONS = 9
    }

    /// <summary>Runs plugin callbacks on the engine thread; everything here already runs on it.</summary>
    public class Dispatcher
    {
        static readonly Dispatcher instance = new Dispatcher();
        public static Dispatcher GetInstance() { return instance; }
        public void InvokeAction(Action fn) { fn?.Invoke(); }
    }

    /// <summary>Base of the two plugins: one instance per engine reset, ticked on engine time.</summary>
    public abstract class EnginePlugin<T> where T : EnginePlugin<T>, new()
    {
        static T instance;

        static EnginePlugin()
        {
            EngineHost.OnReset += () =>
            {
                if (instance != null) EngineHost.OnFrame -= instance.Tick;
                instance = null;
            };
        }

        public static T GetInstance()
        {
            if (instance == null)
            {
                instance = new T();
                EngineHost.OnFrame += instance.Tick;
            }
            return instance;
        }

        /// <summary>Plugin logging: nothing to switch here.</summary>
        public void SetDebug(int debug) { }

        internal abstract void Tick(float dt);
    }

    /// <summary>Speech recognizer: while listening it hears the next phrase the host says (EngineHost.Say).</summary>
    public class SpeechPlugin : EnginePlugin<SpeechPlugin>
    {
        /// <summary>Seconds of listening with nothing heard before ERROR_SPEECH_TIMEOUT.</summary>
        const float TimeoutSeconds = 5f;

        public event Action<string> onReadyForSpeech, onBeginningOfSpeech, onEndOfSpeech, onResults;
        public event Action<int> onError;

        bool inited, beep;
        public bool IsListening { get; private set; }
        float listened;

        public void Init() { inited = true; }
        public bool CheckSpeechRecognizerSupport() { return inited; }
        public void EnableBeep(bool enable) { beep = enable; }
        // Partial results and the modal dialog change nothing for a phrase heard whole.
        public void EnablePartialResult(bool enable) { }
        public void EnableModal(bool enable) { }

        /// <summary>Starts (or restarts) listening in any language; onResults gets the phrase heard (the format of comma-separated alternatives).</summary>
        public void StartListeningWithHackExtraLanguage(int maxResults, string locale)
        {
            IsListening = true;
            listened = -1f;
            if (beep) Debug.Log("[Beep]");
        }

        public void StopListening() { IsListening = false; }
        public void Cancel() { IsListening = false; }
        public void StopCancel() { IsListening = false; }

        internal override void Tick(float dt)
        {
            if (!IsListening) return;
            if (listened < 0f)
            {
                listened = 0f;
                onReadyForSpeech?.Invoke("onReadyForSpeech");
                return;
            }
            string words;
            if (EngineHost.TryHear(out words))
            {
                IsListening = false;
                onBeginningOfSpeech?.Invoke("onBeginningOfSpeech");
                onEndOfSpeech?.Invoke("onEndOfSpeech");
                words = words == null ? "" : words.Trim();
                if (words.Length == 0) onError?.Invoke((int)SpeechRecognizerError.ERROR_NO_MATCH);
                else onResults?.Invoke(words);
                return;
            }
            listened += dt;
            if (listened >= TimeoutSeconds)
            {
                IsListening = false;
                onError?.Invoke((int)SpeechRecognizerError.ERROR_SPEECH_TIMEOUT);
            }
        }
    }

    /// <summary>Text to speech: prints "[TTS] text"; an utterance lasts (0.5 s + 0.06 s per character) / rate.</summary>
    public class TextToSpeechPlugin : EnginePlugin<TextToSpeechPlugin>
    {
        public event Action<int> OnInit, OnChangeLocale;
        public event Action<string> OnStartSpeech, OnEndSpeech, OnErrorSpeech;

        bool initialized, initPending;
        string utterance;
        float remaining;
        public SpeechLocale Locale { get; private set; }
        public float SpeechRate { get; private set; } = 1f;

        public void Initialize()
        {
            initialized = true;
            initPending = true;
        }

        public bool isInitialized() { return initialized; }
        public bool IsSpeaking() { return utterance != null; }

        public void SpeakOut(string text, string utteranceId)
        {
            if (!initialized)
            {
                OnErrorSpeech?.Invoke(utteranceId);
                return;
            }
            if (!string.IsNullOrEmpty(text)) Debug.Log("[TTS] " + text);
            utterance = utteranceId ?? "";
            remaining = (0.5f + 0.06f * (text ?? "").Length) / (SpeechRate > 0f ? SpeechRate : 1f);
            OnStartSpeech?.Invoke(utteranceId);
        }

        public void ShutDownTextToSpeechService()
        {
            utterance = null;
            initialized = false;
        }

        // The printed voice has no pitch or volume, and no paused app to tell the plugin about.
        public void UnRegisterBroadcastEvent() { }
        public void RegisterBroadcastEvent() { }
        public void SetPitch(float pitch) { }
        public void IncreaseMusicVolumeByValue(int value) { }

        public void SetLocale(SpeechLocale locale)
        {
            Locale = locale;
            OnChangeLocale?.Invoke(initialized ? 1 : -1);
        }

        public void SetSpeechRate(float speechRate) { SpeechRate = speechRate; }

        internal override void Tick(float dt)
        {
            if (initPending)
            {
                initPending = false;
                OnInit?.Invoke(1);
            }
            if (utterance == null) return;
            remaining -= dt;
            if (remaining > 0f) return;
            string id = utterance;
            utterance = null;
            OnEndSpeech?.Invoke(id);
        }
    }
}
