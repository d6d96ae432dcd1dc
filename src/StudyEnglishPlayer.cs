using System;
using UnityEngine;

/// <summary>
/// The character of the word lesson. Given a speed with isRead, it reads the word on screen:
/// StartReadWord is raised in its next frame and it stays busy for readSeconds / speed, so it
/// cannot move on to the next word or change speed meanwhile.
/// </summary>
public class StudyEnglishPlayer : MonoBehaviour
{
    public static event Action StartReadWord;

    public float readSeconds = 1f;

    private float speed = 1f;
    private bool isReading;
    private float readTime;

    public bool isCanNextWord()
    {
        return !isReading;
    }

    public void ResetPlayer()
    {
        isReading = false;
    }

    /// <summary>
    /// Sets the character's (and its animator's) speed; isRead starts a reading unless one is on,
    /// which then just goes on at the new speed.
    /// </summary>
    public void SetPlayerSpeed(float speed, ReadSpeed readSpeed, bool isRead)
    {
        this.speed = speed;
        Animator anim = GetComponent<Animator>();
        if (anim)
        {
            anim.speed = speed;
        }
        if (isRead && !isReading)
        {
            Debug.Log("StudyEnglishPlayer reads " + readSpeed);
            isReading = true;
            readTime = -1f;
        }
    }

    void Update()
    {
        if (!isReading)
        {
            return;
        }
        if (readTime < 0f)
        {
            readTime = 0f;
            if (StartReadWord != null)
            {
                StartReadWord();
            }
            return;
        }
        readTime += Time.deltaTime * speed;
        if (readTime >= readSeconds)
        {
            isReading = false;
        }
    }
}
