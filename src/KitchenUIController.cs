/*
 * Drives this scene's UI. A static Instance is set in Awake, the coin label is filled from saved
 * coins at Start, and the back button can be shown or hidden. Pressing Escape opens an exit panel
 * that pauses time until the panel is hidden or the app quits.
 */
using DigitalRubyShared.Examples;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Main UI controller
/// </summary>
public class KitchenUIController : MonoBehaviour {

    public static KitchenUIController Instance;

    //Exit panel
    public GameObject ExitPanel;

    //Buttons
    public GameObject BackOutButton;

    //Label for money
    public UILabel CoinLabel;

    private void Awake()
    {
        // The last Awake to run wins; an existing instance is not checked.
        Instance = this;
    }

    void Start()
    {
        UIMaskEvent.SetCognizeState(1);
        UIMaskEvent.SetFurnitureState(1);
        if (CoinLabel)
        {
            CoinLabel.text = PlayerPrefsKey.GetGameCoins().ToString();
        }
    }

    //Show or hide all buttons
    public void HideButtons()
    {
        if (BackOutButton)
            BackOutButton.SetActive(false);
    }

    public void ShowButtons()
    {
        if (BackOutButton)
            BackOutButton.SetActive(true);
    }

    //Return to gamingyard scene
    public void BackToOutDoor()
    {
        // Only the ad call is made here, with the target scene name passed to it; no scene is
        // loaded in this method.
        MobileAdsManager.main.ShowInterstitialAds("GameScene");        
    }

    /// <summary>
    /// Key event, show exit panel
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ShowExitPanel();
        }

    }

    /// <summary>
    /// Exit panel
    /// </summary>
    public void ShowExitPanel()
    {
        // A timeScale of 0 freezes time-scaled updates, waits and tweens while the panel is open.
        // HideExitPanel or Exit must set it back to 1.
        Time.timeScale = 0;
        ExitPanel.SetActive(true);
    }

    public void HideExitPanel()
    {
        Time.timeScale = 1;
        ExitPanel.SetActive(false);

    }

    public void Exit()
    {
        Time.timeScale = 1;
        if (MobileAdsManager.main)
        {
            MobileAdsManager.main.OnDestroy();
        }
        PlayerPrefsKey.SaveExitTime();
        Application.Quit();
    }
}
