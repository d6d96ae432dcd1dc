using UnityEngine;
using UnityEngine.SceneManagement;

public class UIFarmHouse : MonoBehaviour
{

	/// <summary>
	/// Closing the farm house always goes back to the farm scene, whichever scene was open before
	/// it.
	/// </summary>
	private string LastSceneName = "SceneFarm";

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// 关闭该场景
    /// </summary>
    public void ButtonClose() {
		SceneManager.LoadScene (LastSceneName);
    }
}
