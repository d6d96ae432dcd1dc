/*
 * Runs a counting game in three modes: learning numbers by watching items appear and be counted
 * aloud, testing by tapping the count of the items shown, and addition or subtraction within ten.
 * The mode stored by the menu is read two seconds after Start. Each mode then runs in a cycle: a
 * start method spawns items through staggered coroutines, and the last coroutine raises a load
 * flag. A public click handler checks that flag and the answer, and delayed Invoke calls clear the
 * items and start the next round. Correct rounds advance a per-mode step that fills the progress
 * bar, and passing its maximum raises a level saved in PlayerPrefs; finishing learning moves to
 * testing, and finishing testing returns to learning.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MathKnowledge : MonoBehaviour {

    public enum Level
    {
        LevelLearn,
        LevelTest,
        LevelArithmetic
    }
    /// <summary>
    /// Set in DelayAfterInit and reassigned when learning hands over to testing or back; the click
    /// handlers do not check it and rely on their own load flags instead.
    /// </summary>
    public Level CurrentLevel;
    /// <summary>
    /// Spawn slots for counted items: learning and testing fill from slot 5 onward, arithmetic puts
    /// left items from slot 0 and right items from slot 10, so the array must reach the highest
    /// slot a level can request.
    /// </summary>
    public Transform[] ItemPos;
    public Transform NumberLearnPos;
    public Transform NumberTestPos;
    public GameObject LearnGuide;

    public Transform LeftNumberPos;
    public Transform RightNumberPos;
    public Transform ResultPos;
    public Transform AddObj;
    public Transform MinusObj;
    public Transform EqualObj;

    /// <summary>
    /// Numeral prefabs indexed by value; every Instantiate(Numbers[x]) in this class assumes x lies
    /// within the array.
    /// </summary>
    public Transform[] Numbers;
    /// <summary>
    /// Item prefabs; each round picks one at random, so all items in a round look alike.
    /// </summary>
    public Transform[] ShowItems;
    public GameObject LevelLearnPanel;
    public GameObject LevelTestPanel;
    public GameObject LevelArithmeticPanel;

    public TextToSpeech Speach;
    public UIProgressBar Progress;
    public GameObject MoveCoin;

    public UILabel CoinLabel;

    void Start()
    {
        CoinLabel.text = PlayerPrefsKey.GetGameCoins().ToString();
        // These calls overwrite the saved levels on every scene load, so each visit starts
        // learning and testing at 1 and arithmetic at 2.
        SetLearnNumberLevel(1);
        SetTestNumberLevel(1);
        SetArithmeticLevel(2);
        Progress.value = 0;
        // Invoke takes the method name as a string, so renaming DelayAfterInit, or any other
        // method invoked this way below, silently stops it from running.
        Invoke("DelayAfterInit", 2);
    }
	void  DelayAfterInit()
	{
		// Key written by MathMenuUI; 1 selects learning, 2 testing, and any other value, including
		// 3, arithmetic.
		int type = PlayerPrefs.GetInt ("MatkKnowledgeType", 1);
		if (type == 1) 
		{
			CurrentLevel = Level.LevelLearn;
		}
		else if(type==2)
		{
			CurrentLevel = Level.LevelTest;
		}
		else 
		{
			CurrentLevel = Level.LevelArithmetic;
		}

		if(CurrentLevel==Level.LevelLearn)
		{
			LevelLearnPanel.SetActive (true);
			LevelTestPanel.SetActive (false);
			LearnNumberStart ();
		}
		else if(CurrentLevel==Level.LevelTest)
		{
			LevelLearnPanel.SetActive (false);
			LevelTestPanel.SetActive (true);
			TestNumberStart ();
		}
		else if(CurrentLevel==Level.LevelArithmetic)
		{
			LevelLearnPanel.SetActive (false);
			LevelTestPanel.SetActive (false);
			LevelArithmeticPanel.SetActive (true);
			ArithmeticStart ();
		}
	}

    #region public function

    /// <summary>
    /// Gap in seconds between spawns within a row; spawn i of a row waits i * DelayTime.
    /// </summary>
    public float DelayTime = 0.5f;

    #endregion

    #region LearnNumber

	[SerializeField]private int LearnNumber;
    private int PreviousLearnNumber;
    private int LearnItemsIndex;
    private bool IsLearnNumberLoad;
    private bool IsFirstLoad = true;
    private int LearnStep;
    private int MaxLearnStep;
    /// <summary>
    /// Picks the number for the current learning step and spawns that many items. Step 0 shows the
    /// level itself, step 1 the level minus one (not below 0), and later steps a random value from
    /// 0 to level-1 that is moved off the previous value. Example at level 3, after showing 2: if
    /// Random.Range(0, 3) gives 2 again, it becomes 3, which is not above 3 and is kept.
    /// </summary>
    void LearnNumberStart()
    {
        IsLearnNumberLoad = false;
        int LearnLevel = GetLearnNumberLevel();
        // A round has at least four steps; from level 4 on it has as many steps as the level.
        if (LearnLevel < 4)
        {
            MaxLearnStep = 4;
        }
        else
        {
            MaxLearnStep = LearnLevel;
        }
        if (LearnStep == 0)
        {
            LearnNumber = LearnLevel;
        }
        else if (LearnStep == 1)
        {
            LearnNumber = LearnLevel - 1;
            if (LearnNumber < 0)
            {
                LearnNumber = 0;
            }
        }
        else
        {   
            LearnNumber = Random.Range(0, LearnLevel);
            if (PreviousLearnNumber == LearnNumber)
            {
                LearnNumber++;
                if (LearnNumber > LearnLevel)
                {
                    LearnNumber = LearnNumber - 2;
                }
                if (LearnNumber < 0)
                {
                    LearnNumber = 0;
                }
            }
        }
        PreviousLearnNumber = LearnNumber;
        // One item prefab is chosen at random for the whole row.
        LearnItemsIndex = Random.Range(0, ShowItems.Length);
        // Zero still needs one coroutine so the word and numeral appear and the load flag is set;
        // ShowLearnDelay spawns no item when LearnNumber is 0.
        if (LearnNumber == 0)
        {
            StartCoroutine(ShowLearnDelay(ShowItems[LearnItemsIndex].gameObject, 5, 0,0));
        }
        else
        {
            for (int i = 0; i < LearnNumber; i++)
            {
                float time = i * DelayTime;
                StartCoroutine(ShowLearnDelay(ShowItems[LearnItemsIndex].gameObject, 5 + i, time, i + 1));
            }
        }
    }

    /// <summary>
    /// Spawns one counted item after returnTime and speaks its running count. The coroutine whose
    /// count equals LearnNumber, or the single zero coroutine, places the numeral and shows the
    /// guide once per scene. It also sets IsLearnNumberLoad, and only then can ResetCognize
    /// advance.
    /// </summary>
    IEnumerator ShowLearnDelay(GameObject obj, int Index, float returnTime, int number)
    {
        yield return new WaitForSeconds(returnTime);
        SpeakNumber(number);
        if (LearnNumber != 0)
        {
            Instantiate(obj, ItemPos[Index].position, ItemPos[Index].rotation);
        }
        if (number == LearnNumber || LearnNumber == 0)
        {
            if (LearnNumber < 10)
            {
                Instantiate(Numbers[LearnNumber], NumberLearnPos.position, NumberLearnPos.rotation);
            }
            if (IsFirstLoad)
            {
                IsFirstLoad = false;
                LearnGuide.SetActive(true);
            }
            IsLearnNumberLoad = true;
        }
    }
    /// <summary>
    /// Advances to the next learning step and is ignored until the current row has finished
    /// loading. The bar shows LearnStep / (MaxLearnStep + 1): with MaxLearnStep 4, steps 1 to 4
    /// give 0.2 to 0.8, and step 5 ends the round at 1.0. Below level 9 the level rises at once, so
    /// the LearnNumberStart invoked four seconds later uses the new level with LearnStep back at 0.
    /// At level 9 learning ends.
    /// </summary>
    public void ResetCognize()
    {
        if (IsLearnNumberLoad)
        {
            if (LearnGuide.activeSelf)
            {
				
                LearnGuide.SetActive(false);
            }
            // Cleared first so repeated taps during the delays cannot advance the step twice.
            IsLearnNumberLoad = false;
            LearnStep++;
            Progress.value = LearnStep * 1.0f / (MaxLearnStep + 1);
            if (LearnStep > MaxLearnStep)
            {
                LearnStep = 0;
                if (GetLearnNumberLevel() < 9)
                {
                    MoveCoin.SetActive(true);
                    SpeakNumber(LearnNumber);
                    Invoke("DelayDestroyItems", 2);
                    Invoke("ResetProgress", 3);
					Invoke("LearnNumberStart",4);
                    SetLearnNumberLevel(GetLearnNumberLevel() + 1);

                }
                else
                {
                    LearnEnd();
					return;
                }
            }
            else
            {
                SpeakNumber(LearnNumber);
                Invoke("DelayDestroyItems", 2);
                Invoke("LearnNumberStart", 3);
            }
        }
    }
    /// <summary>
    /// Cancels pending Invoke calls and coroutines so no leftover cleanup or round start from
    /// learning fires after the switch, then starts testing four seconds later.
    /// </summary>
    void LearnEnd()
    {
        CancelInvoke();
        StopAllCoroutines();
        DelayDestroyItems();
        Progress.value = 0;
        MoveCoin.SetActive(false);
        LevelLearnPanel.SetActive(false);
        Speach.SpeakOutNormal("You are so powerful, come and test it", "test-utteranceId");
        Invoke("StartTestAfterLearn", 4);

    }
    void StartTestAfterLearn()
    {
        CurrentLevel = Level.LevelTest;
        LevelLearnPanel.SetActive(false);
        LevelTestPanel.SetActive(true);
        SetTestNumberLevel(1);
        TestNumberStart();
    }
    int GetLearnNumberLevel()
    {
        return PlayerPrefs.GetInt("LearnNumberLevel", 1);
    }
    void SetLearnNumberLevel(int level)
    {
        PlayerPrefs.SetInt("LearnNumberLevel", level);
    }
    #endregion

    #region TestNumber

    private int TestNumber;
    private int TestItemsIndex;
    private bool IsTestNumberLoad;
    private int TestStep;
    private int MaxTestStep;
    /// <summary>
    /// Uses the same round-length rule as learning. Step 0 shows exactly the level; later steps use
    /// Random.Range(1, TestLevel), whose integer upper bound is exclusive, so at level 5 the count
    /// is 1 to 4. Items spawn from slot 5, one per DelayTime.
    /// </summary>
    void TestNumberStart()
    {
        IsTestNumberLoad = false;
        int TestLevel = GetTestNumberLevel();
        if (TestLevel < 4)
        {
            MaxTestStep = 4;
        }
        else
        {
            MaxTestStep = TestLevel;
        }
        if (TestStep == 0)
        {
            TestNumber = TestLevel;
        }
        else
        {
            TestNumber = Random.Range(1, TestLevel);
        }

        TestItemsIndex = Random.Range(0, ShowItems.Length);
        for (int i = 0; i < TestNumber; i++)
        {
            float time = i * DelayTime;
            StartCoroutine(ShowTestDelay(ShowItems[TestItemsIndex].gameObject, 5 + i, time, i + 1));
        }
    }
    /// <summary>
    /// Spawns and counts one item; the last one enables answering through IsTestNumberLoad.
    /// </summary>
    IEnumerator ShowTestDelay(GameObject obj, int Index, float returnTime, int number)
    {
        yield return new WaitForSeconds(returnTime);
        SpeakNumber(number);
        Instantiate(obj, ItemPos[Index].position, ItemPos[Index].rotation);
        if (number == TestNumber)
        {
            IsTestNumberLoad = true;
        }
    }
    /// <summary>
    /// Handles a tapped answer and is ignored while items are still appearing or a correct answer
    /// is being processed. A wrong answer reopens input at once. A correct one advances the step,
    /// shows the numeral and praise, and schedules cleanup and the next row. Finishing a round
    /// raises the test level; passing 9 ends testing and returns before the numeral is shown.
    /// </summary>
    public void ClickTestNumberList(int index)
    {
        Debug.Log (" =========== test");
        if (IsTestNumberLoad)
        {
            // Cleared before the check so a second tap cannot count again.
            IsTestNumberLoad = false;
			Debug.Log (" =========== testClick");
            SpeakNumber(index);
            if (index == TestNumber)
            {
                TestStep++;
                Progress.value = TestStep * 1.0f / (MaxTestStep + 1);
                if (TestStep > MaxTestStep)
                {
                    TestStep = 0;
                    if (GetTestNumberLevel() <= 9)
                    {
                        // Example: finishing a round at level 9 stores 10, which triggers TestEnd
                        // instead of another round.
                        SetTestNumberLevel(GetTestNumberLevel() + 1);
                        if (GetTestNumberLevel() > 9)
                        {
                            TestEnd();
                            return;
                        }
                        MoveCoin.SetActive(true);
                        Invoke("DelayDestroyItems", 2);
                        Invoke("ResetProgress",2.5f);
                        Invoke("TestNumberStart", 3);
                    }
                }
                else
                {
                    Invoke("DelayDestroyItems", 2);
                    Invoke("TestNumberStart", 2.5f);
                }

                StartCoroutine(SpeakDelay(1, "Great, you are brilliant"));
                Instantiate(Numbers[TestNumber], NumberTestPos.position, NumberTestPos.rotation);
            }
            else
            {
                IsTestNumberLoad = true;
                StartCoroutine(SpeakDelay(1, "Wrong Number"));
            }
        }


    }
    /// <summary>
    /// Works like LearnEnd: stops all pending work, clears tagged items, and returns to learning at
    /// level 1 after four seconds, so the two modes alternate.
    /// </summary>
    void TestEnd()
    {
        CancelInvoke();
        StopAllCoroutines();
        DelayDestroyItems();
        Progress.value = 0;
        MoveCoin.SetActive(false);
        LevelTestPanel.SetActive(false);
        Speach.SpeakOutNormal("You are so powerful", "test-utteranceId");
        Invoke("StartLearnAftertest", 4);
    }
    void StartLearnAftertest()
    {
        CurrentLevel = Level.LevelLearn;
        LevelLearnPanel.SetActive(true);
        LevelTestPanel.SetActive(false);
        SetLearnNumberLevel(1);
        LearnNumberStart();
    }
    int GetTestNumberLevel()
    {
        return PlayerPrefs.GetInt("TestNumberLevel", 1);
    }
    void SetTestNumberLevel(int level)
    {
        PlayerPrefs.SetInt("TestNumberLevel", level);
    }
    #endregion

    #region arithmetic

    private int LeftNumber;
    private int RightNumber;
    private int ResultNumber;
    private int ArithmeticItemsIndex;
    private bool IsAddOperating;
    private bool IsArithmeticLoad;
    private int ArithmeticStep;
    private int MaxArithmeticStep;
    /// <summary>
    /// Builds one problem whose operands and result lie in 0 to 9. Addition draws the left operand
    /// from 0 to level-1 and caps the right one so the sum is at most 9: at level 9 with left 5,
    /// 10-5 is not above 9, so right comes from 0 to 4. Subtraction draws left from 1 to level-1
    /// and right from 0 to left, so the result is never negative.
    /// </summary>
    void ArithmeticStart()
    {
        IsArithmeticLoad = false;
        int arithmeticLevel = GetArithmeticLevel();
        if (arithmeticLevel < 4)
        {
            MaxArithmeticStep = 4;
        }
        else
        {
            MaxArithmeticStep = arithmeticLevel;
        }
		// Addition and subtraction are equally likely for each problem.
		IsAddOperating = Random.Range (0, 2) == 0 ? true : false;
        if (IsAddOperating == true)
        {
            LeftNumber = Random.Range(0, arithmeticLevel);
            if (10 - LeftNumber > arithmeticLevel)
            {
                RightNumber = Random.Range(0, arithmeticLevel);
            }
            else
            {
                RightNumber = Random.Range(0, 10 - LeftNumber);
            }
            ResultNumber = LeftNumber + RightNumber;
        }
        else
        {
            LeftNumber = Random.Range(1, arithmeticLevel);
            RightNumber = Random.Range(0, LeftNumber + 1);
            ResultNumber = LeftNumber - RightNumber;
        }
        if (IsAddOperating)
        {

            if (AddObj.gameObject.activeSelf == false)
            {
                AddObj.gameObject.SetActive(true);
            }
            if (MinusObj.gameObject.activeSelf == true)
            {
                MinusObj.gameObject.SetActive(false);
            }
            if (EqualObj.gameObject.activeSelf == false)
            {
                EqualObj.gameObject.SetActive(true);
            }
        }
        else
        {
            if (AddObj.gameObject.activeSelf == true)
            {
                AddObj.gameObject.SetActive(false);
            }
            if (MinusObj.gameObject.activeSelf == false)
            {
                MinusObj.gameObject.SetActive(true);
            }
            if (EqualObj.gameObject.activeSelf == false)
            {
                EqualObj.gameObject.SetActive(true);
            }
        }
        // Operand numerals appear at once; the items then play out through ShowArithDelay and
        // ShowRight.
        ArithmeticItemsIndex = Random.Range(0, ShowItems.Length);
        SpeakNumber(LeftNumber);
        Instantiate(Numbers[LeftNumber], LeftNumberPos.position, LeftNumberPos.rotation);
        Instantiate(Numbers[RightNumber], RightNumberPos.position, RightNumberPos.rotation);
        // The subtraction left operand is at least 1, so only addition with a zero left side skips
        // straight to the right side.
        if (LeftNumber == 0)
        {
            StartCoroutine(ShowRight(0.2f));
        }
        else
        {
            for (int i = 0; i < LeftNumber; i++)
            {
                float time = i * DelayTime;
                StartCoroutine(ShowArithDelay(ShowItems[ArithmeticItemsIndex].gameObject, i, time, true));
            }
        }
    }
    /// <summary>
    /// Used when there are no left items. It speaks the operator and spawns right items from slot
    /// 10; when the right side is zero, it makes one call that spawns nothing, so answering still
    /// gets enabled.
    /// </summary>
    IEnumerator ShowRight(float returnTime)
    {
        yield return new WaitForSeconds(returnTime);
        if (IsAddOperating)
        {
            StartCoroutine(SpeakDelay(0.5f, "plus"));
        }
        else
        {
            StartCoroutine(SpeakDelay(0.5f, "minus"));
        }

        if (RightNumber == 0)
        {
            StartCoroutine(ShowArithDelay(ShowItems[ArithmeticItemsIndex].gameObject, 10, DelayTime + 1, false));
        }
        else
        {
            for (int i = 0; i < RightNumber; i++)
            {
                float time = (i + 1) * DelayTime + 1f;
                StartCoroutine(ShowArithDelay(ShowItems[ArithmeticItemsIndex].gameObject, i + 10, time, false));
            }
        }
    }
    /// <summary>
    /// Spawns one operand item after its delay; right-side calls with RightNumber 0 spawn nothing
    /// and only finish the sequence. Left items are kept in LeftObjs. The last left item chains the
    /// right side: addition spawns new items, and subtraction hides left items through
    /// DeleteArithDelay.
    /// </summary>
    IEnumerator ShowArithDelay(GameObject obj, int Index, float returnTime, bool IsLeft)
    {
        yield return new WaitForSeconds(returnTime);
        GameObject itemLeft = null;
        if (IsLeft == false && RightNumber == 0)
        {
        }
        else
        {
            itemLeft = Instantiate(obj, ItemPos[Index].position, ItemPos[Index].rotation) as GameObject;
        }

        if (IsLeft)
        {

            LeftObjs.Add(itemLeft);

            if (LeftNumber == 0 || Index == LeftNumber - 1)
            {
                if (IsAddOperating)
                {
                    StartCoroutine(SpeakDelay(0.5f, "plus"));
                }
                else
                {
                    StartCoroutine(SpeakDelay(0.5f, "minus"));
                }

                if (RightNumber == 0)
                {
                    StartCoroutine(ShowArithDelay(ShowItems[ArithmeticItemsIndex].gameObject, 10, DelayTime + 1, false));

                }
                else if (IsAddOperating)
                {
                    for (int i = 0; i < RightNumber; i++)
                    {
                        // Timed from the last left item: with DelayTime 0.5, right items appear
                        // 1.5, 2.0 and 2.5 seconds after it.
                        float time = (i + 1) * DelayTime + 1f;
                        StartCoroutine(ShowArithDelay(ShowItems[ArithmeticItemsIndex].gameObject, i + 10, time, false));
                    }
                }
                else
                {
                    for (int i = 0; i < RightNumber; i++)
                    {
                        float time = (i + 1) * DelayTime + 1f;
                        StartCoroutine(DeleteArithDelay(i, time));
                    }
                }
            }
        }
        else if (IsLeft == false)
        {
            // The last right item, in slot 10 + RightNumber - 1, or the zero case speaks the right
            // operand, says equal and enables answering.
            if (Index - 10 == RightNumber - 1 || RightNumber == 0)
            {

                SpeakNumber(RightNumber);
                StartCoroutine(SpeakDelay(0.6f, "Equal"));
                IsArithmeticLoad = true;
            }
        }
    }
    /// <summary>
    /// Hides left items from the end of LeftObjs, the Index-th from last on each call, so the
    /// remaining items show the result: 5 minus 2 hides LeftObjs[4] and then LeftObjs[3], leaving
    /// three. The last call destroys the hidden objects, clears DeleteObjs and enables answering.
    /// </summary>
    IEnumerator DeleteArithDelay(int Index, float returnTime)
    {
        yield return new WaitForSeconds(returnTime);
        LeftObjs[LeftObjs.Count - 1 - Index].SetActive(false);
        DeleteObjs.Add(LeftObjs[LeftObjs.Count - 1 - Index]);
        if (Index == RightNumber - 1)
        {
            for (int i = 0; i < DeleteObjs.Count; i++)
            {
                Destroy(DeleteObjs[i]);
            }
            SpeakNumber(RightNumber);
            StartCoroutine(SpeakDelay(0.6f, "Equal"));
            IsArithmeticLoad = true;
            DeleteObjs.Clear();
        }
    }
    /// <summary>
    /// A wrong answer keeps input open and says so. A correct one closes input and advances the
    /// step and bar; after a full round it raises the level up to 9, then wraps back to 1.
    /// </summary>
    public void ClickArithList(int index)
    {
        if (IsArithmeticLoad)
        {
            SpeakNumber(index);
            if (index == ResultNumber)
            {
                IsArithmeticLoad = false;
                ArithmeticStep++;
                Progress.value = 1.0f * ArithmeticStep / (MaxArithmeticStep + 1);
                if (ArithmeticStep > MaxArithmeticStep)
                {
                    MoveCoin.SetActive(true);
                    ArithmeticStep = 0;
                    Invoke("ResetProgress", 2);

                    if (GetArithmeticLevel() < 9)
                    {
                        SetArithmeticLevel(GetArithmeticLevel() + 1);
                    }
                    else
                    {
                        SetArithmeticLevel(1);
                    }
                }

                Instantiate(Numbers[ResultNumber], ResultPos.position, ResultPos.rotation);
                // Cleared so the next subtraction counts back only through its own items.
                LeftObjs.Clear();
                StartCoroutine(SpeakArithDelay());
            }
            else
            {
                StartCoroutine(SpeakDelay(1, "Wrong Number"));
            }
        }

    }
    /// <summary>
    /// Reads the whole equation aloud with half-second gaps after a two-second pause, then
    /// schedules cleanup. The next problem starts about seven seconds after the correct tap.
    /// </summary>
    IEnumerator SpeakArithDelay()
    {
        yield return new WaitForSeconds(2);
        SpeakNumber(LeftNumber);
        yield return new WaitForSeconds(0.5f);
        if (IsAddOperating)
        {
            Speach.SpeakOutNormal("plus", "test-utteranceId");
        }
        else
        {
            Speach.SpeakOutNormal("minus", "test-utteranceId");
        }
        yield return new WaitForSeconds(0.5f);
        SpeakNumber(RightNumber);
        yield return new WaitForSeconds(0.5f);
        Speach.SpeakOutNormal("equal", "test-utteranceId");
        yield return new WaitForSeconds(0.5f);
        SpeakNumber(ResultNumber);
        yield return new WaitForSeconds(0.5f);
        Speach.SpeakOutNormal("Great, you are brilliant", "test-utteranceId");
        Invoke("DelayDestroyItems", 2);
        Invoke("ArithmeticStart", 2.5f);
    }

    int GetArithmeticLevel()
    {
        return PlayerPrefs.GetInt("ArithmeticLevel", 2);
    }
    void SetArithmeticLevel(int level)
    {
        PlayerPrefs.SetInt("ArithmeticLevel", level);
    }
    #endregion


    /// <summary>
    /// Left items of the current problem in spawn order; DeleteArithDelay indexes it from the end,
    /// so it must hold only this problem's items.
    /// </summary>
    private List<GameObject> LeftObjs = new List<GameObject>();
    private List<GameObject> DeleteObjs = new List<GameObject>();
    void ResetProgress()
    {
        Progress.value = 0;
    }
    /// <summary>
    /// Destroys every active object tagged NumberKnow found at the time of the call, whichever mode
    /// spawned it.
    /// </summary>
    void DelayDestroyItems()
    {
        GameObject[] items = GameObject.FindGameObjectsWithTag("NumberKnow");
        for (int i = 0; i < items.Length; i++)
        {
            Destroy(items[i]);
        }
    }
    IEnumerator SpeakDelay(float time, string des)
    {
        yield return new WaitForSeconds(time);
        Speach.SpeakOutNormal(des, "test-utteranceId");
    }
	IEnumerator SpeakDelay(float time, int des)
	{
		yield return new WaitForSeconds(time);
		SpeakNumber(des);
	}
    /// <summary>
    /// Speaks 0 to 9 as words; any other value leaves the initial one-space string, which is passed
    /// on as is.
    /// </summary>
    void SpeakNumber(int number)
    {
        string str = " ";
        switch (number)
        {
            case 0:
                {
                    str = "Zero";
                    break;
                }
            case 1:
                {
                    str = "One";
                    break;
                }
            case 2:
                {
                    str = "Two";
                    break;
                }
            case 3:
                {
                    str = "Three";
                    break;
                }
            case 4:
                {
                    str = "Four";
                    break;
                }
            case 5:
                {
                    str = "Five";
                    break;
                }
            case 6:
                {
                    str = "Six";
                    break;
                }
            case 7:
                {
                    str = "Seven";
                    break;
                }
            case 8:
                {
                    str = "Eight";
                    break;
                }
            case 9:
                {
                    str = "Nine";
                    break;
                }
        }
        Speach.SpeakOutNormal(str, "test-utteranceId");
    }

    /// <summary>
    /// Cancels every Invoke and coroutine on this component, passes a blank utterance to the speech
    /// component, then loads MathMenu.
    /// </summary>
    public void BackToMenu()
    {
        CancelInvoke();
        StopAllCoroutines();
        Speach.SpeakOutNormal(" ","test-utteranceId");
        SceneManager.LoadScene("MathMenu");
    }
}
