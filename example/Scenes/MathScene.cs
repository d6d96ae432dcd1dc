/*
 * Builds the maths menu, which holds only ads and MathMenuUI, and the Math scene around one
 * MathKnowledge component. An inactive Prefabs holder keeps the numeral and item templates. Every
 * position, panel, operator, coin, progress bar, label and speech object is assigned while the
 * MathKnowledge root is still inactive. The root is switched on last. Reporter reads the current
 * level, its saved number, progress, visible markers and the tagged clones.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The maths menu and the Math scene. Menu: `click MathMenu GoMathScene One|Two|Three` (learn, test,
/// arithmetic). Math: `click MathKnowledge ResetCognize` (the child taps the learn panel),
/// `click MathKnowledge ClickTestNumberList n`, `click MathKnowledge ClickArithList n`,
/// `click MathKnowledge BackToMenu`, and `click MathKnowledge Report` prints what is shown.
/// Items and numerals are blank placeholder prefabs tagged NumberKnow, kept under an inactive
/// holder as prefab assets are not in a Unity scene; their clones appear at the root.
/// </summary>
public static class MathScene
{
    public class Reporter : MonoBehaviour
    {
        public void Report()
        {
            MathKnowledge m = GetComponent<MathKnowledge>();
            // Chooses the saved-progress key for the current level; any level other than learn or
            // test uses ArithmeticLevel.
            string key = m.CurrentLevel == MathKnowledge.Level.LevelLearn ? "LearnNumberLevel" : m.CurrentLevel == MathKnowledge.Level.LevelTest ? "TestNumberLevel" : "ArithmeticLevel";
            // FindGameObjectsWithTag skips inactive objects, so only the shown clones are listed
            // and not the templates in the holder. They are ordered from the top row down, then
            // left to right, so items at y 1 come before numerals at y -1.
            string shown = string.Join(" ", GameObject.FindGameObjectsWithTag("NumberKnow").OrderBy(g => -g.transform.position.y).ThenBy(g => g.transform.position.x)
                .Select(g => g.name.Replace("(Clone)", "") + "@" + g.transform.position.x.ToString("0.#", CultureInfo.InvariantCulture)));
            // A level that was never saved reads as 0.
            Debug.Log("[Math] " + m.CurrentLevel + " level " + PlayerPrefs.GetInt(key, 0) + " progress " + m.Progress.value.ToString("0.##", CultureInfo.InvariantCulture)
                + (m.AddObj.gameObject.activeSelf ? " plus" : "") + (m.MinusObj.gameObject.activeSelf ? " minus" : "")
                + (m.MoveCoin.activeSelf ? " coin" : "") + (m.LearnGuide.activeSelf ? " guide" : "") + " shown: " + shown);
        }
    }

    [Scene("MathMenu")]
    public static void BuildMenu()
    {
        new GameObject("Ads").AddComponent<MobileAdsManager>();
        new GameObject("MathMenu").AddComponent<MathMenuUI>();
    }

    static Transform Point(string name, float x, float y, Transform parent = null)
    {
        Transform t = new GameObject(name).transform;
        t.parent = parent;
        // The world position is set after parenting.
        t.position = new Vector3(x, y, 0);
        return t;
    }

    static GameObject Inactive(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(false);
        return go;
    }

    [Scene("math")]
    [Scene("Math")]
    public static void Build()
    {
        Transform prefabs = Inactive("Prefabs").transform;
        GameObject root = Inactive("MathKnowledge");
        MathKnowledge m = root.AddComponent<MathKnowledge>();
        root.AddComponent<Reporter>();
        m.ItemPos = new Transform[19];
        for (int i = 0; i < 19; i++)
            m.ItemPos[i] = Point("ItemPos" + i, (i - 9) * 0.6f, 1);
        m.NumberLearnPos = Point("NumberLearnPos", 0, -1);
        // The learn and test numerals share the point (0,-1).
        m.NumberTestPos = Point("NumberTestPos", 0, -1);
        // The arithmetic row at y -1 places the left operand at -3, the right at 0 and the result
        // at 3, with the sign at -1.5 and equals at 1.5 between them.
        m.LeftNumberPos = Point("LeftNumberPos", -3, -1);
        m.RightNumberPos = Point("RightNumberPos", 0, -1);
        m.ResultPos = Point("ResultPos", 3, -1);
        m.Numbers = new Transform[10];
        for (int i = 0; i < 10; i++)
        {
            // The numeral templates Number0 to Number9 sit at the origin under the inactive
            // holder.
            m.Numbers[i] = Point("Number" + i, 0, 0, prefabs);
            m.Numbers[i].gameObject.tag = "NumberKnow";
        }
        string[] items = { "Apple", "Duck", "Star" };
        m.ShowItems = new Transform[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            m.ShowItems[i] = Point(items[i], 0, 0, prefabs);
            m.ShowItems[i].gameObject.tag = "NumberKnow";
        }
        m.LevelLearnPanel = Inactive("LevelLearnPanel");
        // LearnGuide lives inside the learn panel, so it can only show while that panel is shown.
        m.LearnGuide = Inactive("LearnGuide", m.LevelLearnPanel.transform);
        m.LevelTestPanel = Inactive("LevelTestPanel");
        m.LevelArithmeticPanel = Inactive("LevelArithmeticPanel");
        m.AddObj = Inactive("AddObj", m.LevelArithmeticPanel.transform).transform;
        m.MinusObj = Inactive("MinusObj", m.LevelArithmeticPanel.transform).transform;
        m.EqualObj = Inactive("EqualObj", m.LevelArithmeticPanel.transform).transform;
        // Plus and minus share one spot.
        m.AddObj.position = new Vector3(-1.5f, -1, 0);
        m.MinusObj.position = new Vector3(-1.5f, -1, 0);
        m.EqualObj.position = new Vector3(1.5f, -1, 0);
        m.MoveCoin = Inactive("MoveCoin");
        // Progress, CoinLabel and TextToSpeech are created active at the root.
        m.Progress = new GameObject("Progress").AddComponent<UIProgressBar>();
        m.CoinLabel = new GameObject("CoinLabel").AddComponent<UILabel>();
        m.Speach = new GameObject("TextToSpeech").AddComponent<TextToSpeech>();
        // Activated only after every field above is set.
        root.SetActive(true);
    }
}
