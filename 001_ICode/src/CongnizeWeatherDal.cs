using UnityEngine;

public class CongnizeWeatherDal : MonoBehaviour
{
    public void CloseWeather()
    {
        throw new System.NotImplementedException();
    }
}
