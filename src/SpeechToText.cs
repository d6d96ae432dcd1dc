/*
 * Wraps a speech recognition plugin and routes its callbacks into the shared
 * PlayerListenController. Start initializes the plugin, subscribes the handlers, fetches the
 * controller and schedules the first listen two seconds later. Pausing and destroying unsubscribe
 * the handlers. Every callback body is passed to the Dispatcher, where it updates status labels,
 * sets speechError or sends the top result to controller.handle. A no-match error while the
 * controller is not speaking starts listening again, which gives a listen, fail, listen loop.
 */
using UnityEngine;
using AUP;
public class SpeechToText : MonoBehaviour
{
    private const string TAG = "[SpeechToText]: ";
    private SpeechPlugin speechPlugin;
    public UILabel resultText;
    public UILabel partialResultText;
    public UILabel statusText;
    /// <summary>
    /// Set true by any recognizer error and cleared when the recognizer next reports it is ready.
    /// </summary>
    public bool speechError = false;

    private PlayerListenController controller;
    // Use this for initialization
    void Start()
    {
        speechPlugin = SpeechPlugin.GetInstance();
        speechPlugin.SetDebug(0);
        speechPlugin.Init();
        AddSpeechPluginListener();
        // StartListeningNoBeep and onError use controller without a null check, so
        // PlayerListenController.main must be set before they run.
        controller = PlayerListenController.main;

        // Invoke calls the method by name, so renaming StartListeningNoBeep breaks this without a
        // compile error.
        Invoke("StartListeningNoBeep", 2f);
    }

    void OnApplicationPause(bool val)
    {
        if (speechPlugin != null)
        {
            // val is true when the app pauses: the handlers are detached then and attached again
            // on resume, so no handler runs while paused.
            if (val)
            {
                RemoveSpeechPluginListener();
            }
            else
            {
                AddSpeechPluginListener();
            }
        }
    }

    private void AddSpeechPluginListener()
    {
        if (speechPlugin != null)
        {
            Debug.Log(TAG + "-----AddSpeechPluginListener--------");
            speechPlugin.onReadyForSpeech += onReadyForSpeech;
            speechPlugin.onBeginningOfSpeech += onBeginningOfSpeech;
            speechPlugin.onEndOfSpeech += onEndOfSpeech;
            speechPlugin.onError += onError;
            speechPlugin.onResults += onResults;
        }
    }

    private void RemoveSpeechPluginListener()
    {
        if (speechPlugin != null)
        {
            speechPlugin.onReadyForSpeech -= onReadyForSpeech;
            speechPlugin.onBeginningOfSpeech -= onBeginningOfSpeech;
            speechPlugin.onEndOfSpeech -= onEndOfSpeech;
            speechPlugin.onError -= onError;
            speechPlugin.onResults -= onResults;
        }
    }


    public void StartListeningNoBeep()
    {
        // Listening is skipped while the controller is performing an action, and when a mic
        // controller exists but uses a recognizer other than GoogleSTT; with no mic controller it
        // goes ahead.
        if (controller.isDoAction)
        {
            return;
        }
        if (controller._micctl && controller._micctl.currentSttType != AIGLMicController.STTType.GoogleSTT)
        {
            return;
        }

        bool speechRecognizerSupport = speechPlugin.CheckSpeechRecognizerSupport();
        // isSpeaking is cleared before the support check, so it resets even on devices where
        // listening cannot start.
        controller.isSpeaking = false;
        if (speechRecognizerSupport)
        {
            Debug.Log(TAG + "-----StartListeningNoBeep--------");

            speechPlugin.EnableBeep(false);
            speechPlugin.EnablePartialResult(true); // enable getting partial result, not working with EnableModal
            // onResults splits the reply on commas and uses only the first entry.
            int MAX_RESULTS = 5; // increase possibleResults count

            speechPlugin.StartListeningWithHackExtraLanguage(MAX_RESULTS, PlayerPrefsKey.Locale);
        }
        else
        {
            Debug.Log(TAG + "Speech Recognizer not supported by this Android device ");
        }
    }

    public void CancelSpeech()
    {
        if (speechPlugin != null)
        {
            bool speechRecognizerSupport = speechPlugin.CheckSpeechRecognizerSupport();
            if (speechRecognizerSupport)
            {
                speechPlugin.Cancel();
            }
        }

        Debug.Log(TAG + " call CancelSpeech..  ");
    }

    public void StopListening()
    {
        if (speechPlugin != null)
        {
            speechPlugin.EnableBeep(false);
            speechPlugin.StopListening();
        }
        Debug.Log(TAG + " StopListening...  ");
    }

    public void StopCancel()
    {
        if (speechPlugin != null)
        {
            speechPlugin.StopCancel();
        }

        Debug.Log(TAG + " StopCancel...  ");
    }

    void OnDestroy()
    {
        RemoveSpeechPluginListener();
        speechPlugin.StopListening();
    }

    private void UpdateStatus(string status)
    {
        if (statusText != null)
        {
            statusText.text = string.Format("Status: {0}", status);
        }
    }



    private void onReadyForSpeech(string data)
    {
        Dispatcher.GetInstance().InvokeAction(delegate ()
        {
            speechError = false;
            if (speechPlugin != null)
            {
                speechPlugin.EnableModal(false);
            }
            UpdateStatus(data.ToString());

        });

    }

    private void onBeginningOfSpeech(string data)
    {
        Dispatcher.GetInstance().InvokeAction(delegate ()
        {
            UpdateStatus(data.ToString());
        });

    }

    private void onEndOfSpeech(string data)
    {
        Dispatcher.GetInstance().InvokeAction(delegate ()
        {
            Debug.Log(TAG + "STT    EndOfSpeech");
            UpdateStatus(data.ToString());
        });

    }
    private void onError(int data)
    {
        Dispatcher.GetInstance().InvokeAction(delegate ()
        {
            // The plugin sends an integer code, which is cast so the switch can choose a reaction.
            SpeechRecognizerError error = (SpeechRecognizerError)data;

            UpdateStatus(error.ToString());
            speechError = true;

            // Only three errors get a reaction: a timeout is handed to the controller, no-match
            // listens again unless the controller is speaking, and a network error speaks a notice
            // tagged NoNetwork; all other errors only update the status and speechError.
            switch (error)
            {
                case SpeechRecognizerError.ERROR_SPEECH_TIMEOUT:
                    controller.SpeechTimeoutReaction();

                    break;
                case SpeechRecognizerError.ERROR_NO_MATCH:
                    if (!controller.isSpeaking)
                    {
                        StartListeningNoBeep();
                    }
                    break;

                case SpeechRecognizerError.ERROR_NETWORK:
                    // TextToSpeech.OnEndSpeech matches the NoNetwork id and then puts the
                    // controller into Repeat status.
                    controller.SpeekOut("Please connect to the network! Before that I will repeat your words.", true, "NoNetwork");
                    break;
                case SpeechRecognizerError.ERROR_AUDIO:

                    break;
                case SpeechRecognizerError.ERROR_CLIENT:

                    break;
                case SpeechRecognizerError.ERROR_INSUFFICIENT_PERMISSIONS:

                    break;
                case SpeechRecognizerError.ERROR_NETWORK_TIMEOUT:

                    break;
                case SpeechRecognizerError.ERROR_RECOGNIZER_BUSY:

                    break;
                case SpeechRecognizerError.ERROR_SERVER:

                    break;
                default:

                    break;
            }
        });

    }

    private void onResults(string data)
    {
        Dispatcher.GetInstance().InvokeAction(delegate ()
        {
            // With no commas the array holds the whole string; an empty string still gives one
            // empty entry, which the IsNullOrEmpty check below skips.
            string[] result = data.Split(',');
            Debug.Log(TAG + " result length " + result.Length);
            foreach (string possibleResults in result)
            {
                Debug.Log(TAG + " possibleResults " + possibleResults);
            }
            string firstData = result.GetValue(0).ToString();
            if (!string.IsNullOrEmpty(firstData) && controller != null)
            {
                // Only the first candidate drives the controller; the rest are only logged.
                controller.handle(firstData);
            }
            if (resultText != null)
            {
                resultText.text = string.Format("Result: {0}", firstData);
            }

        });
    }

    private void onPartialResults(string data)
    {
        Dispatcher.GetInstance().InvokeAction(delegate ()
        {
            if (partialResultText != null)
            {
                string[] result = data.Split(',');
                Debug.Log(TAG + " partial result length " + result.Length);

                foreach (string possibleResults in result)
                {
                    Debug.Log(TAG + "partial possibleResults " + possibleResults);
                }
                string firstData = result.GetValue(0).ToString();
                partialResultText.text = string.Format("Partial Result: {0}", firstData);
            }

        });
    }

}
