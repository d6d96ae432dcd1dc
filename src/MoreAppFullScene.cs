/*
 * Shows a full-screen panel promoting other apps, stepping through up to three entries across
 * calls with a counter kept in PlayerPrefs. The link button opens the store page for the entry
 * shown last.
 */
using UnityEngine;

public class MoreAppFullScene : MonoBehaviour {
    public GameObject MorePanel;
    public GameObject[] Games;

    public bool IsShowInStart = false;

    int CurrentIndex;

    // Use this for initialization
    void Start () {
        // Shown automatically only when IsShowInStart is set and this is the first load.
        if(IsShowInStart && PlayerPrefsKey.IsFirstLoad)
            ShowMoreApp();
    }

    public void ShowMoreApp()
    {
        MorePanel.SetActive(true);
        PlayerPrefsKey.IsFirstLoad = false;
        // Defaults to 0 when the key is unset. For example, the first call shows Games[0] and
        // stores 1, and the fourth call finds 3 and opens the panel with no entry.
        int index = PlayerPrefs.GetInt("MoreAppFullIndex1");
        CurrentIndex = index;
        // Games must hold at least three entries, covering indices 0 to 2.
        if (index < 3)
        {
            Games[index].SetActive(true);
            index++;
            PlayerPrefs.SetInt("MoreAppFullIndex1", index);
        }
    }


    public void ClickLink()
    {
        // A CurrentIndex of 3 or more matches no branch, so nothing opens.
        if (CurrentIndex == 0)
        {
            Application.OpenURL("market://details?id=com.example.moreapp1");
        }
        else if (CurrentIndex == 1)
        {
            Application.OpenURL("market://details?id=com.example.moreapp2");
        }
        else if (CurrentIndex == 2)
        {
            Application.OpenURL("market://details?id=com.example.moreapp3");
        }
    }

    public void CloseMorePanel()
    {
        MorePanel.SetActive(false);
    }
}
