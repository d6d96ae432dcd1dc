/*
 * Drives the question-and-answer assessment. AssessDialogue holds a topic and an array of
 * questions, each with its accepted answers. Assess speaks the next question through the mic
 * controller's esm and shows its text. It spawns one pooled label per accepted answer and advances
 * dialogueTag, then hides the panel once all questions are used. Recognized text reaches
 * MatchAnswer from the mic controller's event or from DialogueSpeechToText. A similarity above 0.5
 * against any accepted answer moves on to the next question; otherwise the player is asked to say
 * it again.
 */
using UnityEngine;
using System;

using PathologicalGames;
using System.Xml.Serialization;



[Serializable]
public class AssessData
{
    public string question;
    public string[] anwser;
}

[Serializable]
public class AssessDialogue
{
    public string topic;
    public AssessData[] dialogue;

}

/// <summary>
/// 控制判断说话正误的主状态机
/// </summary>
public class EnglishDialogue : MonoBehaviour
{
    ICode.ICodeBehaviour behaviour;

    /// <summary>
    /// Shared static flag. DialogueSpeechToText restarts recognition after timeouts only while it
    /// is true, and EnglishGLIptController only steps the mic state machine while it is true.
    /// </summary>
    public static bool isPlayerSpeaking = false;		// 玩家是否正在说话

    public ICode.ICodeBehaviour assessBehaviour;
    public AssessDialogue dialogue;
    public UILabel question;
    public GameObject assessPanel;
    public GameObject answerTemp;
    public UIGrid answerGrid;
    /// <summary>
    /// Index of the next question to ask; 0 means none has been asked yet, which is why Assess
    /// skips despawning in that case.
    /// </summary>
    private int dialogueTag = 0;
    private SpawnPool answerPool;

    public EnglishGLMicController _eGLMic;


    void Start()
    {
        // Requires a pool registered with PoolManager under the name AnswerPool.
        answerPool = PoolManager.Pools["AnswerPool"];

        _eGLMic.MatchAnswer += MatchAnswer;
    }

    public void AssessNextSentence()
    {
        assessBehaviour.stateMachine.SetVariable("NextSentence", true);
    }

    /// <summary>
    /// The question currently on screen; Assess sets it and MatchAnswer reads its answers.
    /// </summary>
    AssessData ad;

    public void Assess()
    {
        if (dialogueTag != 0)
        {
            answerPool.DespawnAll();
        }

        // Once the index passes the last question, the panel is hidden and dialogueTag stops
        // advancing.
        if (dialogueTag < dialogue.dialogue.Length)
        {
            ad = dialogue.dialogue[dialogueTag];
            _eGLMic.esm.SpeakOut(ad.question, "PlayerReSpeak");
            question.text = ad.question;
            foreach (var s in ad.anwser)
            {
                GameObject answer = answerPool.Spawn("Temp").gameObject;
                answer.transform.parent = answerTemp.transform.parent;
                answer.transform.localScale = Vector3.one;
                answer.GetComponent<UILabel>().text = s;
                answer.SetActive(true);
            }
            // Repositioned after all labels are parented, so the new answers are laid out
            // together.
            answerGrid.Reposition();
            dialogueTag++;
        }
        else
        {
            assessPanel.SetActive(false);
        }
    }

    public vectorizer textCompare;
    public void MatchAnswer(string str)
    {
        bool answered = false;
        foreach (var s in ad.anwser)
        {
            // Scores strictly above 0.5 count as a match. The break makes Assess run only once,
            // even if several answers would match.
            if (textCompare.compare_texts(s, str) > 0.5f)
            {
                Debug.Log("------------ok----MatchCommand------");
                answered = true;
                Assess();
                break;
            }
        }

        if (!answered)
        {
            Debug.Log("------------no----MatchCommand------");
            _eGLMic.esm.SpeakOut("You can say it again.", "PlayerReSpeak");
        }
    }

    public void SpeechTimeoutReaction()
    {
        _eGLMic.esm.SpeakOut("Please connect network!", "PlayerReSpeak");
    }

    public void SpeakOut(string str, string id = "test-utteranceId")
    {
        _eGLMic.esm.SpeakOut(str, id);
    }
}
