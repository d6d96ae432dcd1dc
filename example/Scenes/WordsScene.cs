using System.Globalization;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Word study (EnglishWord): the manager shows one word at a time, its letter tiles from the Letter
/// pool on the grid named by its length and its model (blank WordObj/&lt;word&gt; prefab); the study
/// character is the blank Player_Word/PlayerLabrador prefab with its StudyEnglishPlayer script.
/// `click EnglishStudyManager ShowNextWord`, `click EnglishStudyManager ChangePlayerSpeed slow|middle|fast`,
/// `click EnglishStudyManager AutoChangeSpeed`. The screen prints the word shown and the speed marked.
/// </summary>
public static class WordsScene
{
    public static readonly string[] Words = { "cat", "duck", "apple" };

    public class Monitor : MonoBehaviour
    {
        public EnglishStudyManager manager;
        string shown = "";

        void LateUpdate()
        {
            string s = "";
            foreach (Transform grid in manager.transform)
            {
                if (!grid.gameObject.activeSelf)
                    continue;
                s += "tiles on grid " + grid.name + ":";
                foreach (Transform tile in grid)
                    if (tile.gameObject.activeSelf)
                        s += " " + tile.name[5] + "@" + tile.localPosition.x.ToString(CultureInfo.InvariantCulture);
            }
            foreach (string w in Words)
                if (GameObject.Find(w + "(Clone)"))
                    s += ", model " + w;
            foreach (GameObject mark in manager.speedSelect)
                if (mark.activeSelf)
                    s += ", speed " + mark.name;
            if (s != shown)
                Debug.Log("[Screen] " + (shown = s));
        }
    }

    [Scene("words")]
    [Scene("EnglishWord")]
    public static void Build()
    {
        Transform prefabs = HomeScene.Make("Prefabs", null, false).transform;
        GameObject poolObj = HomeScene.Make("Letter", null, false);
        SpawnPool pool = poolObj.AddComponent<SpawnPool>();
        for (char c = 'A'; c <= 'Z'; c++)
            pool.prefabs.Add(HomeScene.Make("Text_" + c, prefabs).transform);

        Resources.Load<GameObject>("Player_Word/PlayerLabrador").AddComponent<StudyEnglishPlayer>();

        GameObject root = HomeScene.Make("EnglishStudyManager", null, false);
        EnglishStudyManager m = root.AddComponent<EnglishStudyManager>();
        for (int n = 3; n <= 5; n++)
            HomeScene.Make(n.ToString(), root.transform, false).AddComponent<UIGrid>().cellWidth = 100;
        m.tts = new GameObject("TextToSpeech").AddComponent<TextToSpeech>();
        m.isStudyWord = true;
        m.wordsName = Words;
        Transform marks = HomeScene.Make("SpeedMarks", null).transform;
        m.speedSelect = new[] { HomeScene.Make("Slow", marks), HomeScene.Make("Middle", marks), HomeScene.Make("Fast", marks) };
        root.AddComponent<Monitor>().manager = m;
        poolObj.SetActive(true);
        root.SetActive(true);
    }
}
