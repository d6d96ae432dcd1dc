/*
 * Turns recognised speech into character behaviour. Heard text enters through handle, is
 * translated to English unless the locale already is English, and TranslateRequestResult matches
 * it by text similarity against the shared command list, picks an action component by scene object
 * name and speaks a reply; unmatched text goes to the chatbot or to a repeat request. Output goes
 * through SpeekOut, translated from English when needed. The state machine's Reply variable is the
 * shared state: 0 marks the controller Idle and starts idle prompts, and action scripts hook the
 * static StopAll event to abort.
 */
using UnityEngine;
using LitJson;
using ICode;

/// <summary>
/// Each instance appends its inspector-set commands to the shared CommanList in Awake, so the list
/// holds every such component's commands in load order, duplicates included.
/// </summary>
public class PlayerListenCommands : MonoBehaviour
{
    public string info;
    public CommandData[] commands;
    private void Awake()
    {
        CommanList.commands.AddRange(commands);
    }
}


public class PlayerListenController : MonoBehaviour
{
    private const string TAG = "[PlayerListenController]: ";

    /// <summary>
    /// Points to the most recently awoken controller.
    /// </summary>
    public static PlayerListenController main;
    public BaiduTranslateUtile baiduTranslate;
    public vectorizer textCompare;
    public ICodeBehaviour behaviour;
    public PlayerListenStatus currentStatus;
    public SpeechToText STT;
    public TextToSpeech TTS;
    /// <summary>
    /// Action component for the last matched command; DOAction and DOSubAction call into it.
    /// </summary>
    private BaseActionDefinition actionDefinition;
    /// <summary>
    /// Last matched sub-instruction; DOSubAction reads its method name.
    /// </summary>
    private SubAction subA;
    public InititiveData[] inititives;
    public string[] speechTimeout;
    

    /// <summary>
    /// Utterance ids are sent with speech to TTS and the translator to mark what is being spoken: a
    /// reply, a sub-action reply, a repeat, a story or a wiki article.
    /// </summary>
    [HideInInspector]
    public string singleId = "singleaction";
    [HideInInspector]
    public string utteranceReplyId = "ReplyId";
    [HideInInspector]
    public string utteranceSubActionId = "SubActionId";
    [HideInInspector]
    public string repeatId = "RepeatId";
    [HideInInspector]
    public string storyId = "Story";
    [HideInInspector]
    public string wikiId = "Wiki";
    public AIGLMicController _micctl;
    public bool isSpeaking;
    public bool isDoAction;
    public PlayerAniController _Aniset;

    public UIButton StopActionButton;
    /// <summary>
    /// Starts as an empty delegate, so RepeatVoice can raise it without a null check.
    /// </summary>
    public event System.Action RepeatVoiceDelegate=delegate{};
    public delegate void StopAllAction();
    /// <summary>
    /// Static, so the stop handlers of every action script share one event.
    /// </summary>
    public static event StopAllAction StopAll;
    /// <summary>
    /// Counts idle prompts already given in list order; once it reaches the inititives length,
    /// prompts are picked at random.
    /// </summary>
    private int welcomeWordTag;
    private CommandData currentCom;
    /// <summary>
    /// True while follow-up speech is matched against the current action's subInstructions instead
    /// of the top-level commands.
    /// </summary>
    private bool hasSubCommand;

    // Use this for initialization
    void Awake()
    {
        main = this;
    }

    void Start()
    {
        if (behaviour == null)
        {
            behaviour = FsmUtility.GetBehaviour(this.gameObject);
        }
        // Changes to Reply are what start and stop the idle prompt timer.
        FsmVariable var = behaviour.stateMachine.GetVariable("Reply");
        var.onVariableChange.AddListener(OnVariableChange);
        baiduTranslate.TranslateDeleget += TranslateRequestResult;
        SetStopButtonState(false);
        // The greeting waits two seconds after start.
        Invoke("welcomeWord", 2.0f);
        behaviour.stateMachine.SetVariable("Reply", 0);
    }

    void welcomeWord()
    {
        // The fixed greeting is used while PlayerPrefsKey.isStartGame is false; later calls pick a
        // random idle prompt.
        if (!PlayerPrefsKey.isStartGame)
        {
            PlayerPrefsKey.isStartGame = true;
            SpeekOut("Hello, I am a giraffe, my name is Alice. Glad to meet you!");
        }
        else
        {
            if (inititives.Length > 0)
            {
                // The int overload of Random.Range excludes the maximum, so with three prompts the
                // index is 0, 1 or 2.
                int itemIndex = UnityEngine.Random.Range(0, inititives.Length);
                InititiveData item = inititives[itemIndex];
                SpeekOut(item.prompt);
            }
        }
    }
    public void OnVariableChange(object value)
    {
        // The value is unboxed to int, so a non-int Reply throws InvalidCastException.
        int val = (int)value;
        if (val == 0)
        {
            currentStatus = PlayerListenStatus.Idle;
            // The first idle prompt comes after 30 seconds, then one every 20 seconds until Reply
            // becomes non-zero.
            InvokeRepeating("InitiativeAction", 30.0f, 20.0f);
        }
        else
        {
            CancelInvoke("InitiativeAction");
        }
    }

    public void InitiativeAction()
    {
        // Runs only when Idle, with prompts present and the animation controller allowing speech;
        // with three prompts the calls speak prompts 0, 1 and 2, then random ones.
        if (currentStatus == PlayerListenStatus.Idle && inititives.Length > 0 && _Aniset.IsCanSpeak())
        {
            if (welcomeWordTag < inititives.Length)
            {
                InititiveData item = inititives[welcomeWordTag];
                SpeekOut(item.prompt);
                welcomeWordTag++;
            }
            else
            {
                int itemIndex = UnityEngine.Random.Range(0, inititives.Length);
                InititiveData item = inititives[itemIndex];
                SpeekOut(item.prompt);
            }
        }
    }
    public void handle(string result)
    {
        // An English locale skips translation; otherwise the text goes to the translator, whose
        // TranslateDeleget is wired to TranslateRequestResult in Start, and the false flag marks
        // it as heard speech rather than an answer.
        if (PlayerPrefsKey.Locale.Equals("en"))
        {
            TranslateRequestResult(result, string.Empty,false);
        }
        else
        {
            baiduTranslate.Translate(result, PlayerPrefsKey.Locale, "en",false);
        }
    }

    /// <summary>
    /// Returns the first command in list order whose similarity exceeds 0.5, not the best one; null
    /// when none does.
    /// </summary>
    private CommandData MatchCommand(string command)
    {
        foreach (CommandData itemCommand in CommanList.commands)
        {
            if (textCompare.compare_texts(itemCommand.instruction, command) > 0.5f)
            {
                return itemCommand;
            }
             
        }
        return null;
    }

    /// <summary>
    /// Same first-over-0.5 rule, applied to the current action's sub-instructions.
    /// </summary>
    private SubAction MatchSubCommand(string command)
    {
        foreach (SubAction itemCommand in actionDefinition.subInstructions)
        {
            if (textCompare.compare_texts(itemCommand.instruction, command) > 0.5f)
            {
                return itemCommand;
            }
        }
        return null;
    }
    /// <summary>
    /// isAnwser true means the text is output to speak; false means it is heard input to interpret.
    /// </summary>
    private void TranslateRequestResult(string result, string id,bool isAnwser)
    {
        if (isAnwser)
        {
           
            TTS.SpeakOut(result, id);
        }
        else
        {
            // Heard speech is ignored while in Repeat status.
            if (currentStatus == PlayerListenStatus.Repeat) return;
            if (actionDefinition != null)
            {
                // Cancels any delayed SetIdleState the previous action scheduled, so new speech
                // keeps it from dropping to idle.
                actionDefinition.StopInvokeSetIdle();
            }
            if (!hasSubCommand)
            {
                currentCom = MatchCommand(result);
                if (currentCom != null)
                {
                    switch (currentCom.actionType)
                    {
                        // These three actions use the component on the scene object named by
                        // scriptGameObject, and their reply is tagged utteranceReplyId.
                        case PlayerListenStatus.Singing:
                        case PlayerListenStatus.TallStory:
                        case PlayerListenStatus.Dancing:
                            currentStatus = currentCom.actionType;
                            GameObject obj = GameObject.Find(currentCom.scriptGameObject);
                            if (obj != null)
                            {
                                actionDefinition = obj.GetComponent<BaseActionDefinition>();
                            }
                            else
                            {
                                actionDefinition = null;
                            }
                            print("[PlayerListenController]: 55555555555555555");
                            // reply must hold at least one entry: Random.Range(0, 0) returns 0 and
                            // indexing an empty array throws.
                            SpeekOut(currentCom.reply[UnityEngine.Random.Range(0, currentCom.reply.Length)], true, utteranceReplyId);
                            break;
                        case PlayerListenStatus.Cognize:
                            currentStatus = currentCom.actionType;
                            // The instruction is cut out of the sentence and common words removed
                            // to leave the topic; for example "tell me about lions" with
                            // instruction "tell me about" leaves "lions" before that filtering.
                            // Replace is an exact, case-sensitive match.
                            string info = result.Replace(currentCom.instruction, string.Empty);
                            info = textCompare.remove_common_words(info);
                            print("[PlayerListenController]: ---------request = " + info);
                            // The lookup result arrives in wikiInfoDelegate.
                            WikiLoader.instance.getWikiInfo(info, "en", wikiInfoDelegate, 1);
                            break;
                        case PlayerListenStatus.Chat:
                            currentStatus = currentCom.actionType;
                            // Here the Chat object is only checked for existence; a canned reply
                            // is spoken and the bot is not asked.
                            GameObject chat = GameObject.Find(currentCom.scriptGameObject);
                            if (chat != null)
                            {
                                SpeekOut(currentCom.reply[UnityEngine.Random.Range(0, currentCom.reply.Length)]);
                            }
                            break;
                        case PlayerListenStatus.Repeat:
                            
                            // Repeat leaves currentStatus unchanged and tags its reply with
                            // repeatId.
                            SpeekOut(currentCom.reply[UnityEngine.Random.Range(0, currentCom.reply.Length)], true, repeatId);
                            
                            break;
                        case PlayerListenStatus.PlayerAction:
                            currentStatus = currentCom.actionType;
                            GameObject playerActionScript = GameObject.Find(currentCom.scriptGameObject);
                            if (playerActionScript != null)
                            {
                                // The routine named by ReactionName runs half a second later while
                                // the reply is spoken; actionDefinition is left as it was.
                                PlayerAction pa = playerActionScript.GetComponent<PlayerAction>();
                                pa.doMethodByName(currentCom.ReactionName);
                                SpeekOut(currentCom.reply[UnityEngine.Random.Range(0, currentCom.reply.Length)]);
                            }
                            break;
                        default:
                            break;
                    }
                    // Only actions with sub-instructions, just found for this command, keep the
                    // controller in sub-command mode.
                    if (actionDefinition && (currentCom.actionType == PlayerListenStatus.Singing || currentCom.actionType == PlayerListenStatus.TallStory || currentCom.actionType == PlayerListenStatus.Dancing))
                    {
                        hasSubCommand = actionDefinition.subInstructions.Length == 0 ? false : true;
                    }
                }
                else
                {
                    // No command matched: if a scene object named Chat exists, the chatbot
                    // answers; otherwise the user is asked to repeat.
                    GameObject chat = GameObject.Find("Chat");
                    if (chat != null)
                    {
                        currentStatus = PlayerListenStatus.Chat;
                        if (chat != null)
                        {
                            Chat charScript = chat.GetComponent<Chat>();
                            string answer = charScript.SendQuestionToBot(result);
                            print("[PlayerListenController]: ---------------answer = " + answer);
                            SpeekOut(answer);
                        }
                    }
                    else
                    {
                        RepeatVoice();
                    }
                }
            }
            else
            {
                // In sub-command mode the text is tried against the current action's
                // subInstructions first.
                subA = MatchSubCommand(result);
                if (subA != null)
                {
                    actionDefinition.StopInvokeSetIdle();
                    // subA stays set so DOSubAction can run its method after this reply.
                    SpeekOut(subA.reply[UnityEngine.Random.Range(0, subA.reply.Length)], true, utteranceSubActionId);
                }
                else
                {
                    // With no sub-instruction matched, sub-command mode ends and the same text is
                    // handled again as a top-level command; that second pass cannot recurse, so
                    // the recursion is one level deep.
                    hasSubCommand = false;
                    TranslateRequestResult(result, string.Empty, false);
                }
            }
        }
    }

    public void DOAction()
    {
        // Nothing runs if no action component was found for the command.
        if (actionDefinition != null)
        {
            Debug.Log("[PlayerListenController]: actionDefinition.doAction");
            actionDefinition.doAction();
        }
    }
    public void DOSubAction()
    {
        if (actionDefinition != null)
        {
            // Listening stops before the sub-action; subA must have been set by a sub-instruction
            // match, or this throws.
            STT.StopListening();
            actionDefinition.doMethodByName(subA.ActionMethodName);
        }
    }

    public void EndOfAction()
    {
        // Resets the microphone status; only Google STT is restarted here, without the start beep.
        _micctl._Status = AIGLMicController.StatusEnum.NONE;
        if (_micctl.currentSttType == AIGLMicController.STTType.GoogleSTT)
        {
            STT.StartListeningNoBeep();
        }
    }

    /// <summary>
    /// 停止一切动作.
    /// </summary>
    public void stopAllAction()
    {
        // With no handler subscribed, nothing is stopped, including the microphone.
        if (StopAll != null)
        {
            SetStopButtonState(false);
            // Stopping in Repeat status also drops the current command and sub-command mode.
            if(currentStatus==PlayerListenStatus.Repeat)
            {
                currentCom = null;
                hasSubCommand = false;
            }
            StopAll();
            _micctl.MStop();
            isDoAction = false;
            // Listening resumes one second after everything stops.
            Invoke("EndOfAction", 1.0f);
        }
    }
    void wikiInfoDelegate(string text)
    {
        // Any text containing "error" counts as a failed lookup.
        if (text.Contains("error"))
        {
            SpeekOut("Sorry, I do not know.");
        }
        else
        {
            // The action component is resolved only after a successful lookup, from the command
            // that started it.
            GameObject obj = GameObject.Find(currentCom.scriptGameObject);
            if (obj != null)
            {
                actionDefinition = obj.GetComponent<BaseActionDefinition>();
            }
            else
            {
                actionDefinition = null;
            }
            Debug.Log("[PlayerListenController]: ------------" + text);
            SetStopButtonState(true);
            // Reply 5 is the same value Cognize.doAction sets; the article is spoken with wikiId.
            behaviour.stateMachine.SetVariable("Reply", 5);
            isDoAction = true;
            SpeekOut(text, true, wikiId);
        }
        
    }

    /// <summary>
    /// Text is written in English; for other locales it is translated from English before speaking,
    /// and empty text becomes the "do not understand" line. In English, empty text is spoken as is.
    /// </summary>
    public void SpeekOut(string text,bool isAnwser = true,string id="test-utteranceId")
    {
        print("[PlayerListenController]:   SpeekOut");
        if (PlayerPrefsKey.Locale.Equals("en"))
        {
            TTS.SpeakOut(text, id);
        }
        else
        {
            if(!text.Equals(string.Empty))
            baiduTranslate.Translate(text, "en", PlayerPrefsKey.Locale, true, id);
            else
                baiduTranslate.Translate("Sorry, I do not understand what you're saying!", "en", PlayerPrefsKey.Locale, true, id);
        }
    }

    public void RepeatVoice()
    {
        // Repeat subscribers are raised when the mic controller allows a repeat; otherwise the
        // user hears that they were not understood.
        if (_micctl.isRepeat())
        {
            RepeatVoiceDelegate();
        }
        else
        {
            SpeekOut("Sorry, I do not understand what you're saying!");
        }
    }
    /// <summary>
    /// Forwards the recognition events to the current mic controller.
    /// </summary>
    public void EndOfListen()
    {
        _micctl.PlayerLCon_EndOfListen();
    }
    public void EndOfSpeech()
    {
        _micctl.PlayerLCon_EndOfSpeech();
    }

    public void SpeechTimeoutReaction()
    {
        if (speechTimeout.Length > 0)
        {
            // With four timeout lines the index is 0 to 3.
            int index = UnityEngine.Random.Range(0, speechTimeout.Length);
            Debug.Log("[PlayerListenController]: SpeechTimeoutReaction" + speechTimeout[index]);
            SpeekOut(speechTimeout[index]);
        }
    }
    public void SetStopButtonState(bool value)
    {
        // An unassigned button is ignored.
        if(StopActionButton)
        StopActionButton.isEnabled = value;
    }

    /// <summary>
    /// Swapping the mic and animation controllers resets everything as at startup.
    /// </summary>
    public void SetPlayerObject(AIGLMicController m,PlayerAniController p)
    {
        _micctl = m;
        _Aniset = p;
        ResetState();
    }

    private void ResetState()
    {
        stopAllAction();
        // With no name, CancelInvoke clears every pending call on this component, including the
        // EndOfAction that stopAllAction just scheduled and the idle prompt timer; the greeting is
        // then rescheduled.
        CancelInvoke();
        Invoke("welcomeWord", 2.0f);
        behaviour.stateMachine.SetVariable("Reply", 0);
    }

    #region test
        /// <summary>
        /// Test helpers force states directly: Singing with Reply 2, a story request, Idle, and two
        /// TTS samples.
        /// </summary>
        public void Test()
        {
            currentStatus = PlayerListenStatus.Singing;
            behaviour.stateMachine.SetVariable("Reply", 2);
        }

        public void Test1()
        {
            TranslateRequestResult("Story", string.Empty,false);
        }

        public void Test2()
        {
            currentStatus = PlayerListenStatus.Idle;
            behaviour.stateMachine.SetVariable("Reply", 0);
        }
        public void Test3()
        {
            TTS.SpeakOut("你好，我叫长颈鹿！","test-utteranceId");
        }

        public void Test4()
        {
            TTS.SpeakOut("Hello, welcome to china","test-utteranceId");
        }
    #endregion
}
