using UnityEngine;

public class SoundControl : MonoBehaviour
{
    public bool IsDance;
}
