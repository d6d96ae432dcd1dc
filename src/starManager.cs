using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stars that fly in on the win panel; Reset hides them for a new level.
/// </summary>
[System.Serializable]
public class starManager
{
    public List<GameObject> stars = new List<GameObject>();

    public void Reset()
    {
        if (stars == null)
        {
            return;
        }
        foreach (GameObject star in stars)
        {
            if (star)
            {
                star.SetActive(false);
            }
        }
    }
}
