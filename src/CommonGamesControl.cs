/*
 * Handles the back action and scene changes for a game scene, with a click sound on each. The
 * Escape key and BackToScene share one path: read the scene name saved under "PreviousScene" and
 * hand it to MobileAdsManager.main.ShowInterstitialAds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CommonGamesControl : MonoBehaviour {

    #region 聲音
    //玩家操作按鈕聲 Click_Button_Sound
    public AudioClip ClickButtonSound;
    public AudioSource AudioSet; //音效輸出
    #endregion

    //---------------------------- Game form Scence ---------------------------------
    #region Unity function
    void Start() {
        //確保關閉智慧助理後，計時器會開始計時
        Time.timeScale = 1;
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PlaySound(ClickButtonSound);
            // If no PreviousScene key was saved, GetString returns an empty string.
            var sceneName = PlayerPrefs.GetString("PreviousScene");
            MobileAdsManager.main.ShowInterstitialAds(sceneName);
        }
    }
    #endregion

    #region UI Button Event
    public void BackToScene()
    {
	    PlaySound(ClickButtonSound);
        var sceneName = PlayerPrefs.GetString("PreviousScene");
        MobileAdsManager.main.ShowInterstitialAds(sceneName);
	}

    public void LoadSmallGames(string sceneName)
    {
        Adunion4Unity.Instance.ShowVideoAd("14");
        Debug.LogError("*** SmallGameStart");
        PlaySound(ClickButtonSound);
        SceneManager.LoadScene(sceneName);
    }

    #endregion

    #region play sound and effect
    private void PlaySound(AudioClip clip) {
        // PlayOneShot lets clicks overlap without stopping what AudioSet is already playing.
        AudioSet.PlayOneShot(clip);
    }
    #endregion
}
