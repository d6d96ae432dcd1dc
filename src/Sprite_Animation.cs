using UnityEngine;

/// <summary>
/// Scene component that BubbleManager looks up; the bubble shooter uses none of its members.
/// </summary>
public class Sprite_Animation : MonoBehaviour
{
}
