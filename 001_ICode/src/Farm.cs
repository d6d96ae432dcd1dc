using UnityEngine;

public class Farm : MonoBehaviour
{
    public void SetCurrentPlantTag(int tag)
    {
        throw new System.NotImplementedException();
    }

    public void ChangeCurrentExp(float exp, bool changeUi)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// The prefab of the plant's growth stage.
    /// </summary>
    public GameObject GetPlant(int plantTag, int plantType)
    {
        throw new System.NotImplementedException();
    }
}
