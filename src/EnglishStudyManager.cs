using UnityEngine;
using System.Collections.Generic;
public class EnglishStudyManager : MonoBehaviour
{

    /// <summary>
    /// Player object found in the scene by the "Player" tag, or created by LoadPlayer when none is
    /// tagged; its StudyEnglishPlayer component decides when a new word may be shown and sets the
    /// reading speed.
    /// </summary>
    private GameObject player;
    private StudyEnglishPlayer studyEnglish;

    private string playerPath = null;

    [Header("TTS")]
    public TextToSpeech tts;
    public DialogueSpeechToText stt;

    [Header("Word")]
    public string[] wordsName;
    public bool isStudyWord;
    public ReadSpeed wordReadSpeed;
    public GameObject[] speedSelect;

    /// <summary>
    /// Pool named "Letter" that supplies one object per character; all of them go back to the pool
    /// at once when the next word replaces the current one.
    /// </summary>
    private PathologicalGames.SpawnPool letterPool;
    public string wordPlayerPath = "Player_Word";

    /// <summary>
    /// False until the first ChangePlayerSpeed call finishes, so the "slow" reset in the first
    /// ShowNextWord passes false to SetPlayerSpeed and every later call passes true.
    /// </summary>
    private bool isRead;

    [Header("Letter")]
    public Dictionary<string,bool> numberStudyed = new Dictionary<string , bool>();

    [Header("Dialogue")]
    public EnglishDialogue englishdialogue;

    private GameObject wordobj;
    private Transform wordParent;

    /// <summary>
    /// Index of the next word to show; after ShowNextWord it points one past the displayed word,
    /// which is why ReadWord reads wordsName[wordTag - 1].
    /// </summary>
    private int wordTag = 0;

    void Awake()
    {

    }
    void Start()
    {
        // Word setup runs only in word-study mode, and OnDestroy checks the same flag, so the
        // event is removed only when it was added.
        if(isStudyWord)
        {
            letterPool = PathologicalGames.PoolManager.Pools["Letter"];
            player = GameObject.FindGameObjectWithTag("Player");
            playerPath = wordPlayerPath;
            if(player == null)
            {
                // LoadPlayer assigns player, so the GetComponent call below runs on the newly
                // created prefab.
                LoadPlayer();
            }
            studyEnglish = player.GetComponent<StudyEnglishPlayer>();
            // StartReadWord is a static event, so this handler is removed in OnDestroy rather than
            // staying attached after the manager is gone.
            StudyEnglishPlayer.StartReadWord += ReadWord;
            ShowNextWord();
        }
    }

    void OnDestroy()
    {
        if (isStudyWord)
        {
            StudyEnglishPlayer.StartReadWord -= ReadWord;
        }
    }

    public void SpeakOut(string str)
    {
        SpeakOut(str,"test-utteranceId");
    }
    public void SpeakOut(string str, string id)
    {
        if (!tts)
        {
            tts = FindObjectOfType<TextToSpeech>();
        }
        if (tts)
        {
            Debug.Log("EnglishStudyManager        SpeakOut        " + str);
            // The player-speaking flag is cleared before the text-to-speech output starts.
            EnglishDialogue.isPlayerSpeaking = false;
            tts.SpeakOutNormal(str, id);
        }

    }

    public void Texttospeech(string str)
    {
        SpeakOut(str, "PlayerReSpeak");
    }
    /// <summary>
    /// 显示下一条词汇
    /// </summary>
    public void ShowNextWord()
    {
        // Nothing changes, the word index included, while the player is not ready for another
        // word.
        if(!studyEnglish.isCanNextWord())
        {
            return;
        }
        studyEnglish.ResetPlayer();
        ChangePlayerSpeed("slow");
        // Wraps around so the list repeats; with three words, wordTag 3 becomes 0.
        if (wordTag >= wordsName.Length)
        {
            wordTag = 0;
        }
        // A non-null wordobj means a word is already shown, so its letters are despawned, their
        // grid hidden and its model destroyed.
        if(wordobj != null)
        {
            letterPool.DespawnAll();
            if (wordParent)
                wordParent.gameObject.SetActive(false);
            Destroy(wordobj);
        }
        string name = wordsName[wordTag];
        if (name != null)
        {
            Debug.Log("wordsName = "+name);
            char[] letter = name.ToCharArray();
            // The letter grid is the child named after the word length, so "cat" uses child "3";
            // without that child the letters are skipped but the model is still loaded.
            wordParent = transform.FindChild(letter.Length.ToString());
            Debug.Log("parent = " + name);
            if (wordParent)
            {
                for (int wordi = 0; wordi < letter.Length; wordi++)
                {
                    // Letter objects are named "Text_" plus the upper-case character, so 'c'
                    // spawns "Text_C", and each is turned 180 degrees about Y.
                    GameObject word = letterPool.Spawn("Text_" + letter[wordi].ToString().ToUpper()).gameObject;
                    word.transform.parent = wordParent;
                    word.transform.position = wordParent.position;
                    word.transform.localEulerAngles = Vector3.up * 180;
                }
                wordParent.gameObject.SetActive(true);
                // The grid is activated first, and Reposition then lays out the letters just
                // spawned under it.
                wordParent.GetComponent<UIGrid>().Reposition();
            }
            // Word models are loaded from Resources under "WordObj/" plus the word itself.
            GameObject prefab = Resources.Load("WordObj/" + name) as GameObject;
            wordobj = GameObject.Instantiate(prefab);
        }
        wordTag++;
    }

    private void ReadWord()
    {
        Debug.Log("ReadWord: " + wordsName[wordTag - 1]);
        if(tts)
        {
            tts.SpeakOutNormal(wordsName[wordTag-1], "test-utteranceId");
        }
    }

    private void LoadPlayer()
    {
        string pName = Application.productName;
        string path = null;
        // The first name fragment found in the product name wins, and Labrador is used when none
        // matches.
        if (pName.Contains("Basset"))
        {
            path = playerPath + "/PlayerBasset";
        }

        else if (pName.Contains("Bear"))
        {
            path = playerPath + "/PlayerBear";
        }
        else if (pName.Contains("Cat"))
        {
            path = playerPath + "/PlayerCat";
        }
        else if (pName.Contains("Chihuahua"))
        {
            path = playerPath + "/PlayerChihuahua";
        }
        else if (pName.Contains("Dalmation"))
        {
            path = playerPath + "/PlayerDalmation";
        }
        else if (pName.Contains("Giraffe"))
        {
            path = playerPath + "/PlayerGiraffe";
        }
        else if (pName.Contains("Labrador"))
        {
            path = playerPath + "/PlayerLabrador";
        }
        else if (pName.Contains("Lion"))
        {
            path = playerPath + "/PlayerLion";
        }
        else if (pName.Contains("Poodle"))
        {
            path = playerPath + "/PlayerPoodle";
        }

        else if (pName.Contains("Seal"))
        {
            path = playerPath + "/PlayerSeal";
        }
        else
        {

            path = playerPath + "/PlayerLabrador";
        }


        // With the default path this loads, for example, "Player_Word/PlayerCat" from Resources.
        GameObject prefab = Resources.Load(path) as GameObject;
        player = GameObject.Instantiate(prefab);
    }

    public void OnPlayerSpeedChange(UISlider slider)
    {
        // The slider value is passed straight to the player, with true as the last argument.
        studyEnglish.SetPlayerSpeed(slider.value,wordReadSpeed,true);
    }

    public void ChangePlayerSpeed(string str)
    {
        if (!studyEnglish.isCanNextWord())
        {
            return;
        }
        studyEnglish.ResetPlayer();
        // Each branch sets the enum, the speech rate, the player speed and the highlighted button
        // together; a string that matches no branch changes none of them but still sets isRead.
        if (str.Contains("slow"))
        {
            Debug.Log("---------slow---------");
            wordReadSpeed = ReadSpeed.slow;
            tts.OnSpeechRateSliderChange(0.1f);
            studyEnglish.SetPlayerSpeed(0.33f, wordReadSpeed,isRead);
            SetSelectState(0);
        }
        else if (str.Contains("middle"))
        {
            Debug.Log("---------middle---------");
            wordReadSpeed = ReadSpeed.middle;
            tts.OnSpeechRateSliderChange(0.5f);
            studyEnglish.SetPlayerSpeed(0.5f, wordReadSpeed, isRead);
            SetSelectState(1);
        }
        else if (str.Contains("fast"))
        {
            Debug.Log("---------fast---------");
            wordReadSpeed = ReadSpeed.fast;
            tts.OnSpeechRateSliderChange(1f);
            studyEnglish.SetPlayerSpeed(0.7f, wordReadSpeed, isRead);
            SetSelectState(2);
        }
        isRead = true;
    }

    public void AutoChangeSpeed()
    {
        // Steps the speed in a cycle: slow, middle, fast, then slow again.
        switch(wordReadSpeed)
        {
            case ReadSpeed.slow:
                ChangePlayerSpeed("middle");
                break;
            case ReadSpeed.middle:
                ChangePlayerSpeed("fast");
                break;
            case ReadSpeed.fast:
                ChangePlayerSpeed("slow");
                break;

        }
    }

    private void SetSelectState(int index)
    {
        // Requires at least three entries, with index 0, 1 and 2 for slow, middle and fast; only
        // the chosen one stays active.
        speedSelect[0].SetActive(false);
        speedSelect[1].SetActive(false);
        speedSelect[2].SetActive(false);
        speedSelect[index].SetActive(true);
    }

}

/// <summary>
/// Serializable data holders: EnglishWord groups WordData entries under a first character, and
/// LevelInfo holds a list of word strings.
/// </summary>
[System.Serializable]
public class EnglishWord
{
    public string firstChar;
    public List<WordData> word;
}

[System.Serializable]
public class WordData
{
    public string name;
    public GameObject obj;
}

[System.Serializable]
public class LevelInfo
{
    public string[] words;
}
