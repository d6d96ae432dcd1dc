/*
 * Handles the farm screen's buttons and alerts. The close and house buttons play a click sound and
 * load fixed scenes. Plant buttons pass their label number minus one to the Farm found in Awake.
 * ChangeProgress tweens the progress sprite's fill. CanBeGrow and CanBeReclanimed shake their own
 * sprite and restart one shared coroutine that plays the alarm sound and shows the alarm label.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class UIFarm : MonoBehaviour
{
    //UI的进度条
    public UISprite uislider;
    private Farm farm;

    private AudioSource audiosource;
    public AudioClip _clipclick;

    public GameObject labelalarm;
    public AudioClip _alarm_clip;
    public GameObject spritegrow;
    public GameObject spritereclanimed;

    private string LastSceneName = "GameScene";
    private string SceneName = "SceneFarmHouse";

    /// <summary>
    /// One cached WaitForSeconds is reused by every alarm run instead of allocating a new one each
    /// time.
    /// </summary>
    WaitForSeconds waitsecond = new WaitForSeconds(2f);

    void Awake()
    {
        farm = FindObjectOfType<Farm>();
        audiosource = gameObject.GetComponent<AudioSource> ();
    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    public void ButtonClose() {
        if (_clipclick) {
            audiosource.PlayOneShot (_clipclick);
        }
		SceneManager.LoadScene (LastSceneName);
    }

    /// <summary>
    /// 进入房子
    /// </summary>
    public void ButtonFarmHouse() {
        if (_clipclick) {
            audiosource.PlayOneShot (_clipclick);
        }
		SceneManager.LoadScene (SceneName);
    }

    /// <summary>
    /// 点击选择的植物
    /// </summary>
    public void ButtonSelectPlant(UILabel _label) {
        if (_clipclick) {
            audiosource.PlayOneShot (_clipclick);
        }
        // The label text must be an integer: a label reading 1 selects plant tag 0, and any
        // non-numeric text makes int.Parse throw FormatException.
        farm.SetCurrentPlantTag (int.Parse (_label.text) - 1);
    }

    /// <summary>
    /// 改变几个植物的培育进度
    /// </summary>
    public void ChangeProgress(float _num) {
        ChangeValue (uislider.transform, uislider.fillAmount, _num);
    }

    private void ChangeValue(Transform _button, float _current_value, float _next_value) {
        TweenFill _tween = _button.GetComponent<TweenFill> ();
        _tween.enabled = true;
        _tween.from = _current_value;
        _tween.to = _next_value;
        // Duration grows with the size of the change. Going from fill 0.2 to 0.7 takes 0.5 × 10 =
        // 5 s, and an unchanged value gives 0 s.
        _tween.duration = Mathf.Abs (_current_value - _next_value) * 10;
        _tween.style = UITweener.Style.Once;
        // ResetToBeginning applies the new from value before playing, so every call restarts from
        // the sprite's current fill.
        _tween.ResetToBeginning();
        _tween.PlayForward ();
    }
    /// <summary>
    /// 表示植物已经成熟可以收货
    /// </summary>
    public void CanBeGrow() {
		//设置摇摆
        spritegrow.transform.DOShakeScale (2f, 1f, 10, 0f);
		//开启摇摆是提示
        StopCoroutine ("WaitTovisibleReclanimed");
        // Stopping by string name only works because the coroutine is also started by its name
        // string.
        StartCoroutine ("WaitTovisibleReclanimed");
    }

	/// <summary>
	/// 表示植物已经快要枯萎
	/// </summary>
    public void CanBeReclanimed() {
        // Randomness 90 shakes the scale in varied directions, whereas CanBeGrow passes 0 for a
        // non-random pulse.
        spritereclanimed.transform.DOShakeScale (2f, 1f, 10, 90f);
        StopCoroutine ("WaitTovisibleReclanimed");
        StartCoroutine ("WaitTovisibleReclanimed");
    }

	/// <summary>
	/// 摇摆声
	/// </summary>
    IEnumerator WaitTovisibleReclanimed() {
        if (_alarm_clip) {
            audiosource.PlayOneShot (_alarm_clip);
        }
        labelalarm.SetActive (true);
        // The alarm label stays visible for two seconds after the latest alert, which replaces
        // an earlier one still waiting.
        yield return waitsecond;
        labelalarm.SetActive (false);
    }
}
