using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene by name as soon as it reacts, with no delay.
/// </summary>
public class SceneReaction : Reaction
{
    public string ToSceneName = string.Empty;
    
    protected override void SpecificInit()
    {
        
    }

    protected override void ImmediateReaction()
    {
        if (ToSceneName == "SmallGamesScene")
        {
            // Before entering SmallGamesScene, stores the name of the scene being left under the
            // PreviousScene key.
            PlayerPrefs.SetString("PreviousScene", SceneManager.GetActiveScene().name);
        }

        SceneManager.LoadScene(ToSceneName);
    }
}
