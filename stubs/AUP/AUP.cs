// Stand-in for AUP (Android Ultimate Plugin) speech recognizer and text-to-speech: printed speech, host-fed phrases, engine time.
using System;
using System.Collections.Generic;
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
        protected readonly List<Action> nextFrame = new List<Action>();

        static EnginePlugin()
        {
            EngineHost.OnReset += () =>
            {
                if (instance != null) EngineHost.OnFrame -= instance.Frame;
                instance = null;
            };
        }

        public static T GetInstance()
        {
            if (instance == null)
            {
                instance = new T();
                EngineHost.OnFrame += instance.Frame;
            }
            return instance;
        }

        public int debug;
        public void SetDebug(int debug) { this.debug = debug; }

        void Frame(float dt)
        {
            Action[] due = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action a in due) a();
            Tick(dt);
        }

        protected abstract void Tick(float dt);
    }

    /// <summary>Speech recognizer: while listening it hears the next phrase the host says (EngineHost.Say).</summary>
    public class SpeechPlugin : EnginePlugin<SpeechPlugin>
    {
        /// <summary>Seconds of listening with nothing heard before ERROR_SPEECH_TIMEOUT.</summary>
        public static float TimeoutSeconds = 5f;

        public event Action<string> onReadyForSpeech, onBeginningOfSpeech, onEndOfSpeech, onResults;
        public event Action<int> onError;

        bool inited, beep, partial, modal;
        public bool IsListening { get; private set; }
        public string Locale { get; private set; }
        public int MaxResults { get; private set; }
        float listened;

        public void Init() { inited = true; }
        public bool CheckSpeechRecognizerSupport() { return inited; }
        public void EnableBeep(bool enable) { beep = enable; }
        public void EnablePartialResult(bool enable) { partial = enable; }
        public void EnableModal(bool enable) { modal = enable; }

        /// <summary>Starts (or restarts) listening; onResults gets the phrase heard (the format of comma-separated alternatives).</summary>
        public void StartListeningWithHackExtraLanguage(int maxResults, string locale)
        {
            MaxResults = maxResults;
            Locale = locale;
            IsListening = true;
            listened = -1f;
            if (beep) Debug.Log("[Beep]");
        }

        public void StopListening() { IsListening = false; }
        public void Cancel() { IsListening = false; }
        public void StopCancel() { IsListening = false; }

        protected override void Tick(float dt)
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

        bool initialized;
        string utterance;
        float remaining;
        public SpeechLocale Locale { get; private set; }
        public float Pitch { get; private set; } = 1f;
        public float SpeechRate { get; private set; } = 1f;
        public int Volume { get; private set; }
        public bool BroadcastRegistered { get; private set; } = true;

        public static float Duration(string text, float rate)
        {
            return (0.5f + 0.06f * (text ?? "").Length) / (rate > 0f ? rate : 1f);
        }

        public void Initialize()
        {
            initialized = true;
            nextFrame.Add(() => OnInit?.Invoke(1));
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
            remaining = Duration(text, SpeechRate);
            OnStartSpeech?.Invoke(utteranceId);
        }

        public void ShutDownTextToSpeechService()
        {
            utterance = null;
            initialized = false;
        }

        public void UnRegisterBroadcastEvent() { BroadcastRegistered = false; }
        public void RegisterBroadcastEvent() { BroadcastRegistered = true; }

        public void SetLocale(SpeechLocale locale)
        {
            Locale = locale;
            OnChangeLocale?.Invoke(initialized ? 1 : -1);
        }

        public void SetPitch(float pitch) { Pitch = pitch; }
        public void SetSpeechRate(float speechRate) { SpeechRate = speechRate; }
        public void IncreaseMusicVolumeByValue(int value) { Volume = value; }

        protected override void Tick(float dt)
        {
            if (utterance == null) return;
            remaining -= dt;
            if (remaining > 0f) return;
            string id = utterance;
            utterance = null;
            OnEndSpeech?.Invoke(id);
        }
    }
}
