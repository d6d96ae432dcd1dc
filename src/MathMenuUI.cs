/*
 * Menu buttons: GoMathScene stores the mode picked by name (One, Two, Three) for the math scene to
 * read, then loads it, and an unknown name keeps the previous choice; the other two request
 * interstitial ads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MathMenuUI : MonoBehaviour {
   
	public void GoMathScene(string Name)
	{
		if (Name.CompareTo ("One") == 0) 
		{
			PlayerPrefs.SetInt ("MatkKnowledgeType", 1);
		} 
		else if (Name.CompareTo ("Two") == 0) 
		{
			PlayerPrefs.SetInt ("MatkKnowledgeType", 2);
		} 
		else if (Name.CompareTo ("Three") == 0) 
		{
			PlayerPrefs.SetInt ("MatkKnowledgeType", 3);
		}

		SceneManager.LoadScene ("Math");
	}

    public void BackToOutDoor()
    {
        MobileAdsManager.main.ShowInterstitialAds("GameScene");
    }
    public void GoToWhackMole()
    {
        MobileAdsManager.main.ShowInterstitialAds("WhackMole");
    }
}
