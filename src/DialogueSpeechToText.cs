/*
 * Connects an Android speech recognizer plugin to the dialogue assessment. Start gets the plugin
 * singleton and initialises it. It then subscribes to the plugin's ready, beginning, end, error
 * and result events and finds the EnglishDialogue controller. Each event body is passed to
 * Dispatcher.GetInstance().InvokeAction before it touches labels or the controller. Results are
 * split on commas and the first candidate goes to the controller's MatchAnswer. After a timeout or
 * no-match error, listening restarts while the player is still marked as speaking, so recognition
 * repeats until an answer arrives.
 */
using UnityEngine;
using AUP;


/// <summary>
/// Dialogue speech to text.
/// </summary>
public class DialogueSpeechToText : MonoBehaviour 
{
	
	private const string TAG = "[DialogueSpeechToText]: ";
	private SpeechPlugin speechPlugin;

	public UILabel resultText;
	public UILabel partialResultText;
	public UILabel statusText;

    /// <summary>
    /// Set true by any recognizer error and reset to false when the recognizer next reports it is
    /// ready.
    /// </summary>
    public bool speechError = false;

    /// <summary>
    /// Found by type in Start; StartListeningNoBeep and onError dereference it, so the scene needs
    /// an EnglishDialogue before either runs.
    /// </summary>
    private EnglishDialogue controller;

    // Use this for initialization
    void Start () 
	{
        speechPlugin = SpeechPlugin.GetInstance();
       

        // Enable/Disable debugging. 0: Disable, 1: Debug, 2: Verbose
		speechPlugin.SetDebug(0);
		speechPlugin.Init();

		// Listeners are attached only after Init; OnApplicationPause detaches and reattaches them
		// later.
		AddSpeechPluginListener();

        controller = FindObjectOfType<EnglishDialogue>();
    }

	/// <summary>
	/// val is true on pause and false on resume; the null check skips both when Start has not yet
	/// created the plugin.
	/// </summary>
	void OnApplicationPause(bool val)
	{
		if (speechPlugin != null)
		{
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

    // Add listeners for event from native code
    private void AddSpeechPluginListener()
    {
        if (speechPlugin != null)
        {
			Debug.Log(TAG + "-----AddSpeechPluginListener--------");
            // Pairs with RemoveSpeechPluginListener, which detaches the same five handlers.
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


    /// <summary>
    /// Starts recognition with no beep and with partial results enabled. It returns early when a
    /// mic controller is assigned and set to a type other than GoogleSTT, so in Baidu mode the
    /// plugin recognizer is never opened.
    /// </summary>
    public void StartListeningNoBeep()
    {
        // The Unity object check is false for a missing or destroyed controller, and in that case
        // listening proceeds.
        if (controller._eGLMic && controller._eGLMic.currentSttType != EnglishGLMicController.STTType.GoogleSTT)
        {
            return;
        }

        bool isSupport = speechPlugin.CheckSpeechRecognizerSupport();
        // Set before the support check, so the player is marked as speaking even on devices
        // without a recognizer.
        EnglishDialogue.isPlayerSpeaking = true;
        if (isSupport)
        {

            Debug.Log(TAG + "-----StartListeningNoBeep--------");

            speechPlugin.EnableBeep(false);
            speechPlugin.EnablePartialResult(true);

            int MAX_RESULTS = 5;
             // The recognition language comes from PlayerPrefsKey.Locale; MAX_RESULTS is passed
             // through to the plugin unchanged.
             speechPlugin.StartListeningWithHackExtraLanguage(MAX_RESULTS,PlayerPrefsKey.Locale);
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
            // Cancel is sent only when the plugin exists and reports recognizer support; the log
            // line runs in every case.
            bool isSupport = speechPlugin.CheckSpeechRecognizerSupport();
            if (isSupport) {
				speechPlugin.Cancel();
            }
        }
        Debug.Log(string.Format(TAG + " call CancelSpeech..  "));
    }


    public void StopListening()
    {
		if (speechPlugin != null)
		{
            // The beep is disabled before stopping so the stop is silent.
            speechPlugin.EnableBeep(false);
            speechPlugin.StopListening();
		}

        Debug.Log(string.Format(TAG + " StopListening...  "));

    }

    public void StopCancel()
    {
        if (speechPlugin != null)
        {
            speechPlugin.StopCancel();
        }

        Debug.Log(string.Format(TAG + " StopCancel...  "));
    }

    // Unregisters the listeners and terminates the speech recognizer
    void OnDestroy()
    {

        // Unsubscribing first keeps plugin callbacks from reaching this component while the
        // recognizer is being stopped.
        RemoveSpeechPluginListener();
        speechPlugin.StopListening();
    }


    #region Callback from Java plugin
    /// <summary>
    /// Every callback routes through here, so a missing status label is tolerated.
    /// </summary>
    void UpdateStatus(string status)
    {
        if(statusText != null) {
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
                // On readiness the plugin's modal is turned off and the error flag is cleared.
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
            Debug.Log("[DialogueSpeechToText]: STT    EndOfSpeech");
            UpdateStatus(data.ToString());
        });
    }

    private void onError(int data)
    {
        Dispatcher.GetInstance().InvokeAction(delegate ()
        {
            // The native integer is cast directly; a code with no named member still casts and
            // reaches the default case.
            SpeechRecognizerError error = (SpeechRecognizerError)data;
            
            UpdateStatus(error.ToString());

            speechError = true;

            // Only timeout and no-match restart listening, and only while isPlayerSpeaking is
            // still true. A network error speaks a prompt through the controller with utterance id
            // NoNetwork. Every other case just leaves speechError set.
            switch (error)
            {
                case SpeechRecognizerError.ERROR_SPEECH_TIMEOUT:
                    if (EnglishDialogue.isPlayerSpeaking)
                    {
                        StartListeningNoBeep();
                    }
                    break;
                case SpeechRecognizerError.ERROR_NO_MATCH:
                    if (EnglishDialogue.isPlayerSpeaking)
                    {
                        StartListeningNoBeep();
                    }
                    break;
                case SpeechRecognizerError.ERROR_NETWORK:
                    controller.SpeakOut("Please connect to the network! Before that I will repeat your words.", "NoNetwork");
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
            // Candidates arrive as one comma-separated string. For example, "hello,hollow" yields
            // two entries and only "hello" is matched. Split always returns at least one element,
            // so index 0 exists.
            string[] results = data.Split(',');
            Debug.Log("[DialogueSpeechToText]:  result length " + results.Length);
            foreach (string str in results)
            {
                Debug.Log("[DialogueSpeechToText]:  possibleResults " + str);
            }

            string result = results.GetValue(0).ToString();
            // An empty first candidate is still shown in the result label but is not matched.
            if (!string.IsNullOrEmpty(result) && controller != null)
            {
                controller.MatchAnswer(result);
            }

            if (resultText != null)
            {
                resultText.text = string.Format("Result: {0}", result);
            }
        });

    }

    #endregion
}
