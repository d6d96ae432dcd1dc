using UnityEngine;

/// <summary>
/// The Dalmatian's weather panel, closed when the pet changes room.
/// </summary>
public class CongnizeWeatherDal : MonoBehaviour
{
    public void CloseWeather()
    {
        gameObject.SetActive(false);
    }
}
