using System;
using UnityEngine;

/// <summary>
/// The character of the word lesson.
/// </summary>
public class StudyEnglishPlayer : MonoBehaviour
{
    public static event Action StartReadWord;

    public bool isCanNextWord()
    {
        throw new NotImplementedException();
    }

    public void ResetPlayer()
    {
        throw new NotImplementedException();
    }

    public void SetPlayerSpeed(float speed, ReadSpeed readSpeed, bool isRead)
    {
        throw new NotImplementedException();
    }
}
