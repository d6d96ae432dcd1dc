/*
 * Menu button handlers. Most load a scene asynchronously by name; the two dialogue handlers stop
 * any running Dialogue System conversation first. StudyNumber and ShowMainPanel switch which
 * panels are active. Start stores this instance in the static main field and sets the
 * text-to-speech locale to English. If no TextToSpeech is assigned, it finds one in the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using PixelCrushers.DialogueSystem;


/// <summary>
/// 菜单点击响应类
/// </summary>
public class EnglishMenuUI : MonoBehaviour
{
    public static EnglishMenuUI main;

    public GameObject MainPanel;

    public GameObject NumberPanel;

    public GameObject LetterObj;

    public Transform LetterFrame;

    public Sprite[] letterBg;

    public TextToSpeech tts;

    // Use this for initialization
    private void Start()
    {
        // The static field is set only in Start, so EnglishMenuUI.main stays unset before this
        // runs.
        main = this;
        if (!tts)
        {
            tts = FindObjectOfType<TextToSpeech>();
        }
        tts.OnLocaleSliderChange(SpeechLocale.ENGLISH);
    }

	/// <summary>
	///	进入跑酷游戏
	/// </summary>

	public void RunnerGame(){
		SceneManager.LoadSceneAsync("EnglishLetterRunner");

	}

    /// 进入跟读游戏
    /// 
    public void StudyNumber()
    {
        MainPanel.SetActive(false);
        NumberPanel.SetActive(true);
		LetterObj.SetActive (true);
    }

    /// 
    /// 返回学习界面
    /// 
    public void BackStudyHome()
    {
        SceneManager.LoadSceneAsync("EnglishStudyMain");
    }

    /// 
    /// 进入单词学习
    /// 
    public void WordStudy()
    {
        SceneManager.LoadSceneAsync("EnglishWord");
    }

    /// 
    /// 进入单词拾取
    /// 
    public void WordGame()
    {
        SceneManager.LoadSceneAsync("WordGame");
    }

    /// 
    /// 返回主界面
    /// 
    public void Back()
    {
        // Goes back to the scene name stored in PlayerPrefsKey.previousSceneName.
        SceneManager.LoadSceneAsync(PlayerPrefsKey.previousSceneName);
    }

    /// 
    /// 进入对话游戏
    /// 
    public void DialogueGame()
    {
        SceneManager.LoadSceneAsync("EnglishDialogue_ICode");
    }

    /// 
    /// 返回主界面
    /// 
    public void DialogueBackMain()
    {
        DialogueManager.StopConversation();
        SceneManager.LoadSceneAsync("EnglishStudyMain");
    }

    public void RestartDialogue()
    {
        // The conversation is stopped before the same dialogue scene is reloaded.
        DialogueManager.StopConversation();
        SceneManager.LoadSceneAsync("EnglishDialogue_ICode");
    }

    public void ShowMainPanel()
    {
        MainPanel.SetActive(true);
        NumberPanel.SetActive(false);
        LetterObj.SetActive(false);
    }

    public void setLetterBg(string key)
    {
        // Finds the child named key under LetterFrame and gives it the second background sprite,
        // so letterBg needs at least two entries.
        LetterFrame.FindChild(key).GetComponentInChildren<UI2DSprite>().sprite2D = letterBg[1];
    }
}
