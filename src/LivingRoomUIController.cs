/*
 * Drives the living-room UI. Awake sets a static Instance, and Start writes the stored coin count
 * into CoinLabel. The button handlers toggle the room's buttons, pass scene names to the ads
 * manager, or forward petting clicks to the first PlayerAniController found in the scene. Escape
 * opens the exit panel, which pauses the game by setting Time.timeScale to 0. HideExitPanel and
 * Exit set it back to 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class LivingRoomUIController : MonoBehaviour
{
    /// <summary>
    /// Holds the most recently awakened controller, so if two exist in a scene the later one wins.
    /// </summary>
    public static LivingRoomUIController Instance;

    public GameObject ExitPanel;
    public GameObject BackOutButton;
    public GameObject DanceButton;
    public UILabel CoinLabel;
    //房间里现有的按钮
    public GameObject[] CloseButton;
    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        if (CoinLabel)
        {
            CoinLabel.text = PlayerPrefsKey.GetGameCoins().ToString();
        }
    }

    //回到室外
    public void GoOutDoor()
    {
        MobileAdsManager.main.ShowInterstitialAds("GameScene");
    }
    //把所有的按钮隐藏
    public void HideButtons()
    {
        if (BackOutButton)
        {
            BackOutButton.SetActive(false);
        }
        if (DanceButton)
        {
            DanceButton.SetActive(false);
        }
        // Null entries in CloseButton are skipped, but the array itself must be assigned or the
        // loop throws.
        for (int i = 0; i < CloseButton.Length;i++ )
        {
            if (CloseButton[i])
            {
                CloseButton[i].SetActive(false);
            }
        }
    }
    //显示所有的按钮
    public void ShowButtons()
    {
        if (BackOutButton)
        {
            BackOutButton.SetActive(true);
        }
        if (DanceButton)
        {
            DanceButton.SetActive(true);
        }
        for (int i = 0; i < CloseButton.Length; i++)
        {
            if (CloseButton[i])
            {
                CloseButton[i].SetActive(true);
            }
        }
    }
    //实现抚摸拉布拉多的功能
    public void ClickLabrador()
    {
        // All three petting handlers pass the same part index 5. FindObjectOfType searches the
        // scene on every click and returns null when no active PlayerAniController exists.
        FindObjectOfType<PlayerAniController>().ClickPartsAni(5);
    }
    //实现抚摸猫的功能
    public void ClickCat()
    {
        FindObjectOfType<PlayerAniController>().ClickPartsAni(5);
    }
    //实现抚摸吉娃娃的功能
    public void ClickChihuahua()
    {
        FindObjectOfType<PlayerAniController>().ClickPartsAni(5);
    }
    public void GoToSmallGame()
    {
        // The current scene name is saved under PreviousScene before the ad call receives the
        // target scene name.
        PlayerPrefs.SetString("PreviousScene", SceneManager.GetActiveScene().name);
        MobileAdsManager.main.ShowInterstitialAds("SmallGamesScene");
    }
    //当按下返回键的时候调用Exit
    void Update()
    {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                ShowExitPanel();
            }
    }

    /// <summary>
    /// 显示退出面板
    /// </summary>
    public void ShowExitPanel()
    {
        if (!ExitPanel)
        { return; }

        // A time scale of 0 freezes scaled time, so DOTween tweens and Invoke timers on scaled
        // time wait until HideExitPanel or Exit restores 1.
        Time.timeScale = 0;
        ExitPanel.SetActive(true);
    }

    /// <summary>
    /// 隐藏退出面板
    /// </summary>
    public void HideExitPanel()
    {
        if (!ExitPanel)
        { return; }
        Time.timeScale = 1;
        ExitPanel.SetActive(false);
    }

    /// <summary>
    /// 退出应用
    /// </summary>
    public void Exit()
    {

        // Restores normal time first, so if Quit does not end the app, as in the editor, the game
        // is not left paused.
        Time.timeScale = 1;
        if (MobileAdsManager.main != null)
        {
			MobileAdsManager.main.OnDestroy();
        }
        PlayerPrefsKey.SaveExitTime();
        Application.Quit();
    }

}
