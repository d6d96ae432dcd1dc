/*
 * Builds two scenes in code. The dialogue scene has a speaker, an answer pool, the assessment
 * panel with its answer grid, the English root and an NPC on a path that leads to the assessment
 * object. The English root joins the study manager, the recognizers, the microphone controller and
 * the dialogue, which holds the two fixed questions. Monitor prints what the panel shows. The menu
 * scene builds the English menu with its panels and one letter object for each letter A to Z.
 */
using System.Linq;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Dialogue assessment (EnglishDialogue_ICode): the NPC walks its path, after 3 s hands over to the
/// assessment, the panel opens and a second later asks its first question (Google recognition;
/// with STT=baidu, Baidu's on microphone takes); `say <words>` answers. The screen prints the
/// question and answers shown. The English menu is EnglishStudyMain:
/// `click EnglishMenu WordStudy|DialogueGame|StudyNumber|Back`.
/// </summary>
public static class DialogueScene
{
    /// <summary>
    /// Builds one line of text each LateUpdate and logs it only when it differs from the last one
    /// logged.
    /// </summary>
    public class Monitor : MonoBehaviour
    {
        public EnglishDialogue dialogue;
        string shown = "";

        void LateUpdate()
        {
            string s = "panel closed";
            if (dialogue.assessPanel.activeSelf)
                s = "Q: " + dialogue.question.text + " | answers: " + string.Join(" / ", dialogue.answerGrid.GetComponentsInChildren<UILabel>()
                    .Where(l => l.gameObject.activeSelf).OrderBy(l => -l.transform.localPosition.y).Select(l => l.text));
            if (s != shown)
                Debug.Log("[Screen] " + (shown = s));
        }
    }

    /// <summary>
    /// Two questions; the first accepts either of two answers.
    /// </summary>
    static readonly AssessDialogue Questions = new AssessDialogue
    {
        topic = "Meeting",
        dialogue = new[]
        {
            new AssessData { question = "What is your name?", anwser = new[] { "My name is Tom.", "I am Tom." } },
            new AssessData { question = "How old are you?", anwser = new[] { "I am five years old." } },
        },
    };

    /// <summary>
    /// Both names run this builder, so loading the scene by its own name builds it too.
    /// </summary>
    [Scene("dialogue")]
    [Scene("EnglishDialogue_ICode")]
    public static void Build()
    {
        TextToSpeech tts = new GameObject("TextToSpeech").AddComponent<TextToSpeech>();
        Transform prefabs = HomeScene.Make("Prefabs", null, false).transform;
        GameObject poolObj = HomeScene.Make("AnswerPool", null, false);
        // The pool's one prefab is a UILabel object under the inactive Prefabs holder.
        poolObj.AddComponent<SpawnPool>().prefabs.Add(HomeScene.Make("Temp", prefabs).AddComponent<UILabel>().transform);

        GameObject panel = HomeScene.Make("AssessPanel", null, false);
        UIGrid grid = HomeScene.Make("Answers", panel.transform).AddComponent<UIGrid>();
        // Answers are stacked in one column, 40 apart.
        grid.arrangement = UIGrid.Arrangement.Vertical;
        grid.cellHeight = 40;

        GameObject root = HomeScene.Make("English", null, false);
        EnglishStudyManager esm = root.AddComponent<EnglishStudyManager>();
        esm.tts = tts;
        esm.stt = root.AddComponent<DialogueSpeechToText>();
        BaiduSTT baidu = root.AddComponent<BaiduSTT>();
        EnglishGLMicController mic = root.AddComponent<EnglishGLMicController>();
        mic.esm = esm;
        // Only the exact value "baidu" switches the controller to Baidu recognition and starts the
        // speech server; otherwise baidu keeps no URL set here.
        if (System.Environment.GetEnvironmentVariable("STT") == "baidu")
        {
            // Baidu recognition: the microphone cycle, driven while the player is to speak.
            mic.currentSttType = EnglishGLMicController.STTType.BaiduSTT;
            baidu.url = SpeechServer.Start().Url;
            // This object is active as soon as it is made, before root is switched on.
            new GameObject("MicInput").AddComponent<EnglishGLIptController>();
        }
        EnglishDialogue d = root.AddComponent<EnglishDialogue>();
        d.assessBehaviour = root.AddComponent<ICode.ICodeBehaviour>();
        d._eGLMic = mic;
        d.dialogue = Questions;
        d.assessPanel = panel;
        d.question = HomeScene.Make("Question", panel.transform).AddComponent<UILabel>();
        // The template starts inactive, so the Monitor never lists it among the answers.
        d.answerTemp = HomeScene.Make("Temp", grid.transform, false);
        d.answerGrid = grid;
        root.AddComponent<Monitor>().dialogue = d;

        GameObject assess = HomeScene.Make("StartAssess", null, false);
        assess.AddComponent<EnglishStartAssess>().AssessPanel = panel;
        GameObject npc = HomeScene.Make("NPC", null, false);
        DOTweenPath path = npc.AddComponent<DOTweenPath>();
        // The path does not start by itself; it runs 3 s through two waypoints.
        path.autoPlay = false;
        path.duration = 3;
        path.wps.AddRange(new[] { new Vector3(2, 0, 0), new Vector3(2, 0, 2) });
        npc.AddComponent<ICode.ICodeBehaviour>();
        NPCSimpleController npcCtl = npc.AddComponent<NPCSimpleController>();
        npcCtl.anim = npc.AddComponent<Animator>();
        npcCtl.assessObj = assess;
        // Only the pool, the English root and the NPC are switched on; StartAssess and the panel
        // stay inactive here.
        poolObj.SetActive(true);
        root.SetActive(true);
        npc.SetActive(true);
    }

    [Scene("EnglishStudyMain")]
    public static void BuildMenu()
    {
        GameObject root = HomeScene.Make("EnglishMenu", null, false);
        EnglishMenuUI menu = root.AddComponent<EnglishMenuUI>();
        menu.tts = root.AddComponent<TextToSpeech>();
        menu.MainPanel = HomeScene.Make("MainPanel", root.transform);
        menu.NumberPanel = HomeScene.Make("NumberPanel", root.transform, false);
        menu.LetterObj = HomeScene.Make("LetterObj", root.transform, false);
        menu.LetterFrame = HomeScene.Make("LetterFrame", menu.LetterObj.transform).transform;
        // One object per letter A to Z under LetterFrame, each with a Bg child showing the
        // "letter" sprite.
        for (char c = 'A'; c <= 'Z'; c++)
            HomeScene.Make("Bg", HomeScene.Make(c.ToString(), menu.LetterFrame).transform).AddComponent<UI2DSprite>().sprite2D = new Sprite("letter");
        // The plain and learned letter backgrounds.
        menu.letterBg = new[] { new Sprite("letter"), new Sprite("learned") };
        root.SetActive(true);
    }
}
