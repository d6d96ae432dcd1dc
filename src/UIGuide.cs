/*
 * Runs a tutorial across five guide scenes, each with a Step1 and a Step2 handler. A Step1 hides
 * its prompts, may trigger a player animation or sound, and tweens that room's progress sprite to
 * 100%. Meanwhile a coroutine copies the fill into a percentage label. OnFillFinished chooses the
 * matching Step2 by the active scene's name. Each Step2 reveals the next prompt and room button,
 * except the bedroom's, which marks the guide used and loads GameScene, as ButtonSkip does.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class UIGuide : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; a later awakened guide overwrites it.
    /// </summary>
    public static UIGuide instance;

    //第一步
    //player
    public Animator _player_animator;
    public Transform button_outdoor;
    //第二步
    public Transform button_indoor;
    //第三步
    public Transform button_kitchenroom;
    //第四步
    public Transform button_bathroom;
    //第五步bedroom
    public Transform button_bedroom;

    /// <summary>
    /// Public, but Awake replaces it with this object's own AudioSource.
    /// </summary>
    public AudioSource source;

    //outdoor
    public GameObject ourdoor_fingerstep;
    public GameObject ourdoor_step1;
    public AudioClip _clip_step1;
    public GameObject ourdoor_step2;
    //kitchen
    public GameObject kitchenroom_finger;
    public GameObject kitchenroom_step1;
    public GameObject kitchenroom_step2;
    //livingroom
    public GameObject Livingroom_finger;
    public GameObject Livingroom_step1;
    public AudioClip _livingroom_clip_step1;
    public GameObject Livingroom_step2;
    //bathroom
    public GameObject Bathroom_finger;
    public GameObject Bathroom_step1;
    //bedroom
    public GameObject Bedroom_finger;
    public GameObject Bedroom_step1;
    public GameObject Bedroom_fingerstep1;

    //等待
    WaitForSeconds waitsecond = new WaitForSeconds (0.2f);

    //outdoor场景名称
    private string outdoor_scene_name = "SceneGuideOutDoor";
    //livingroom
    private string livingroom_scene_name = "SceneGuideLivingRoom";
    //厨房
    private string kitchen_scene_name = "SceneGuideKitchen";
    //卧室
    private string bedroom_scene_name = "SceneGuideBedRoom";
    //洗手间
    private string bathroom_scene_name = "SceneGuideBathroom";

    /// <summary>
    /// Target of ButtonSkip and BedroomStep2, separate from outdoor_scene_name, which is the
    /// guide's own outdoor scene.
    /// </summary>
    private string outdoor_scene_name1 = "GameScene";

	// Use this for initialization
	void Awake () {
        instance = this;
        source = gameObject.GetComponent<AudioSource> ();
    }
    void Start () {
    }

    #region 点击按钮
    //click outdoor button
    public void ChangeValueOutDoor(bool _is_first = false) {
        // All five wrappers ask for 100, so the bar heads to full. Passing _is_first true snaps
        // the fill to 1 first, which leaves a zero-length tween.
        ChangePlayerStateValue (button_outdoor, 100, _is_first);
    }
    //click door button
    public void ChangevalueInDoor(bool _is_first = false) {
        ChangePlayerStateValue (button_indoor, 100, _is_first);
    }
    //click kitchen picture
    public void ChangeValuekithenRoom(bool _is_first = false) {
        ChangePlayerStateValue (button_kitchenroom, 100, _is_first);
    }
    //click bath toys
    public void ChangeValueBathRoom(bool _is_first = false) {
        ChangePlayerStateValue (button_bathroom, 100, _is_first);
    }
    //click bad shit
    public void ChangeValueBedRoom(bool _is_first = false) {
        ChangePlayerStateValue (button_bedroom, 100, _is_first);
    }
    #endregion

    #region
    private void ChangePlayerStateValue(Transform _button, float _value, bool _is_first = false) {
        // Values of 30 or less show the SpriteProgressBg child and higher values hide it, so the
        // wrappers' 100 hides it.
        if (_value <= 30) {
         _button.FindChild ("SpriteProgressBg").gameObject.SetActive (true);
        }
        else
        _button.FindChild ("SpriteProgressBg").gameObject.SetActive (false);

        if (_is_first) {
            _button.FindChild ("SpriteProgress").GetComponent<UISprite> ().fillAmount = _value / 100;
        }
        // A value of 100 becomes fill 1.0. Starting from a fill of 0.4, the tween lasts (1.0 -
        // 0.4) × 10 = 6 s.
        ChangeValue (_button.FindChild ("SpriteProgress"), _button.FindChild ("SpriteProgress").GetComponent<UISprite>().fillAmount, _value / 100, false);
    }

    private void ChangeValue(Transform _button, float _current_value, float _next_value, bool _is_level = false) {
        TweenFill _tween = _button.GetComponent<TweenFill> ();
        _tween.enabled = true;
        _tween.from = _current_value;
        _tween.to = _next_value;
        // _is_level halves the seconds per unit of fill. ChangePlayerStateValue passes false, so
        // it gets the 10× rate and the label coroutine.
        if (_is_level) {
            _tween.duration = Mathf.Abs (_current_value - _next_value) * 5;
        } else {
            _tween.duration = Mathf.Abs (_current_value - _next_value) * 10;
        }
        _tween.style = UITweener.Style.Once;
        _tween.ResetToBeginning ();
        _tween.PlayForward ();
        if (!_is_level) {
            StartCoroutine (ChangeLabelValue(_button, _next_value));
        }
    }
    IEnumerator ChangeLabelValue(Transform _button, float _next_value) {
        // Expects a child named CurrentValue with a UILabel beside the sprite. Alpha 1 makes the
        // label visible again in case an earlier TweenAlpha changed it.
        UILabel _label = _button.parent.FindChild ("CurrentValue").GetComponent<UILabel>();
        _label.gameObject.SetActive (true);
        _label.alpha = 1;
        UISprite _sprite = _button.GetComponent<UISprite> ();
        while (true) {
            // Polls every 0.2 s, and the int cast truncates: a fill of 0.456 shows as 45%.
            _label.text = (int)(_sprite.fillAmount * 100) + "%";
            // The loop exits only when fillAmount exactly equals the target; until then it keeps
            // refreshing the label.
            if (_sprite.fillAmount == _next_value)
                break;
            yield return waitsecond;
        }
        // After the final value has shown for 0.5 s, the label's TweenAlpha replays from its
        // start.
        yield return new WaitForSeconds (0.5f);
        TweenAlpha _tween = _label.GetComponent<TweenAlpha> ();
        _tween.enabled = true;
        _tween.style = UITweener.Style.Once;
        _tween.ResetToBeginning ();
        _tween.PlayForward ();
    }

    public void OnFillFinished() {
        // Scene names that match none of the five guide scenes do nothing.
        string _cur = SceneManager.GetActiveScene().name;
        if (_cur == outdoor_scene_name) {
            OutDoorStep2 ();
        }
        else if (_cur == livingroom_scene_name) {
            LivingroomStep2 ();
        }
        else if (_cur == kitchen_scene_name) {
            kitchenroomStep2 ();
        }
        else if (_cur == bedroom_scene_name) {
            BedroomStep2 ();
        }
        else if (_cur == bathroom_scene_name) {
            BathroomStep2 ();
        }
    }
    #endregion

    #region 切换场景时候调用
    public void OpenOutDoorScene() {
        OpenScene (outdoor_scene_name);
    }
    public void OpenLivingRoomScene() {
        OpenScene (livingroom_scene_name);
    }
    public void OpenKitchenScene() {
        OpenScene (kitchen_scene_name);
    }
    public void OpenBedRoomScene() {
        OpenScene (bedroom_scene_name);
    }
    public void OpenBathRoomScene() {
        OpenScene (bathroom_scene_name);
    }
    #endregion


    private void OpenScene(string _scene_name) {
		// Single-mode loading replaces the current scene, this guide object included.
		SceneManager.LoadScene (_scene_name);
    }

    //第一次游戏点击进入退出按钮
    public void ButtonSkip() {
        // Marks the guide as used before leaving for GameScene; BedroomStep2 makes the same pair
        // of calls at the guide's end.
        PlayerPrefsKey.SetGameGuideIsUse ();
		SceneManager.LoadScene (outdoor_scene_name1);
    }

    #region 每个步骤
    //当玩家点击跳跃按钮的时候
    public void OutDoorStep1() {
        ourdoor_step1.SetActive (false);
        ourdoor_fingerstep.SetActive (false);
        if (_player_animator) {
            // The trigger and the ActionType integer are set in the same frame, so the Animator
            // sees both on its next update.
            _player_animator.SetTrigger ("EnterAction");
            _player_animator.SetInteger ("ActionType", 3);//跳跃
        }
        if (_clip_step1) {
            source.PlayOneShot (_clip_step1);
        }
        // Only starts the outdoor progress tween; OutDoorStep2 follows through OnFillFinished in
        // SceneGuideOutDoor.
        ChangeValueOutDoor ();
    }

    //当进度为100%的时候
    public void OutDoorStep2() {
        ourdoor_step2.SetActive (true);
        // Reveals the kitchen button. The guide runs outdoor, kitchen, living room through the
        // indoor button, bathroom, then bedroom.
        button_kitchenroom.gameObject.SetActive (true);
    }


    //点击kitchen完成度
    public void kitchenroomStep1() {
        kitchenroom_step1.SetActive (false);
        ChangeValuekithenRoom ();
    }
    public void kitchenroomStep2() {
        kitchenroom_step2.SetActive (true);
        button_indoor.gameObject.SetActive (true);
    }


    //livingroom点击doorbutton按钮
    public void LivingroomStep1() {
        ChangevalueInDoor ();
        Livingroom_step1.SetActive (false);
        if (_player_animator) {
            _player_animator.SetTrigger ("EnterTouch");
            _player_animator.SetInteger ("TouchType", 1);
        }
        if (_livingroom_clip_step1) {
            source.PlayOneShot (_livingroom_clip_step1);
        }
    }
    public void LivingroomStep2() {
        Livingroom_step2.SetActive (true);
        button_bathroom.gameObject.SetActive (true);
    }


    //bathroom
    public void BathroomStep1() {
        // Bathroom step 1 hides nothing and only starts its progress tween.
        ChangeValueBathRoom ();
    }
    public void BathroomStep2() {
        Bathroom_step1.SetActive (true);
        button_bedroom.gameObject.SetActive (true);
    }

    //bedroom
    public void BedroomStep1() {
        Bedroom_fingerstep1.SetActive (false);
        Bedroom_step1.SetActive (false);
        ChangeValueBedRoom ();
    }

    public void BedroomStep2() {
        PlayerPrefsKey.SetGameGuideIsUse ();
        OpenScene (outdoor_scene_name1);
    }
    #endregion
}
