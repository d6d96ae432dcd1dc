/*
 * Keeps the HUD's stat progress bars up to date and switches which room's camera and player are
 * active. On Start, InitPanelData snaps each room button's bar to its stat and runs the fill
 * tween; later refreshes tween from the bar's current fill. ChangePlayerStateValue sets the
 * low-value background and passes the bar to ChangeValue, which configures the TweenFill. For stat
 * bars it also starts ChangeLabelValue, which mirrors the fill as a percentage and then fades it
 * out. OpenScene either refreshes the bars for the current room, or counts the change for
 * interstitial ads, hides every room and shows the chosen one.
 */
using UnityEngine;
using System.Collections;

public class UIHUD : MonoBehaviour {

    /// <summary>
    /// Set in Awake; the static Show and Hide go through it, so they need an awakened instance.
    /// </summary>
    public static UIHUD instance;

    /// <summary>
    /// Cached once in Awake and read by every refresh and room switch; ButtonFullSleep uses
    /// PLayerStateManager.instance instead.
    /// </summary>
    PLayerStateManager playerstatemanager;

    /// <summary>
    /// Root toggled by Show and Hide; when unassigned, both do nothing.
    /// </summary>
    public GameObject _game_obj;

    public GameObject pro_current;

    public Transform button_outdoor;
    public Transform button_indoor;

    public Transform button_kitchenroom;
    public Transform button_bathroom;
    public Transform button_bedroom;

    public PlayerListenController plc;
    public Transform SettingButton;

    /// <summary>
    /// Full-sleep offer. The bedroom case shows it, leaving the bedroom hides it, and
    /// ButtonFullSleep hides it once stored sleep exceeds 88.
    /// </summary>
    public GameObject _panelfullsleep;

    #region GameState

    public UILabel current_level;
    public UISprite pro_currentExp;

    public GameObject outdoor_camera;
    public GameObject outdoor_player;

    public GameObject livingroom_camera;
    public GameObject livingroom_player;
    public GameObject livingroom_dance;

    public GameObject kitchen_camera;
    public GameObject kitchen_player;

    public GameObject bedroom_camera;
    public GameObject bedroom_player;

    public GameObject bathroom_camera;
    public GameObject bathroom_player;
    public GameObject bathroom_statetrgger;


    #endregion


    /// <summary>
    /// Reused by every ChangeLabelValue loop, so a label refreshes at most every 0.2 s.
    /// </summary>
    WaitForSeconds waitsecond = new WaitForSeconds(0.2f);

	// Use this for initialization
	void Awake () {
        instance = this;
	    // If no PLayerStateManager exists, this stays null and the first refresh in Start throws
	    // NullReferenceException.
	    playerstatemanager = FindObjectOfType<PLayerStateManager>();
    }

    void Start() {
        // Passing true makes each stat bar start at its value instead of tweening up from whatever
        // fill the sprite had.
        InitPanelData(true);

    }

    static public void Show() {
        instance._Show();
    }
    public void _Show() {
        if (_game_obj != null) {
            _game_obj.SetActive(true);
        }
    }

    static public void Hide() {
        instance._Hide();
    }
    public void _Hide() {
        if (_game_obj != null) {
            _game_obj.SetActive(false);
        }
    }

    /// <summary>
    /// Stat-to-button mapping: outdoor shows happy, indoor intelligence, kitchen hunger, bathroom
    /// clean, bedroom sleep.
    /// </summary>
    void InitPanelData(bool _is_first = false) {
        ChangeCurrentLevelData();
        ChangeValueOutDoor(_is_first);
        ChangevalueInDoor(_is_first);
        ChangeValueBathRoom(_is_first);
        ChangeValueBedRoom(_is_first);
        ChangeValuekithenRoom(_is_first);
    }


    public void ButtonFullSleep() {
        if (PLayerStateManager.instance) {
            PLayerStateManager.instance.ChangeValueSleep(100f, true);
        }
        // The 50-coin cost matches the coins >= 50 check OpenScene makes before showing this
        // panel.
        PlayerPrefsKey.AddGameCoins(-50);
        // Uses the same 88 threshold that decides whether the bedroom shows the panel.
        if (PlayerPrefsKey.GetStateSleepData() > 88f && _panelfullsleep) {
            _panelfullsleep.SetActive(false);
        }
    }

    public void ChangeCurrentLevelData() {
        if (current_level != null) {
            current_level.text = string.Empty + playerstatemanager.CurrentLevel;
        }
        if (pro_currentExp != null) {
            // Tweens the level bar to the fraction of the level's experience earned, for example
            // 30 of 120 gives 0.25. Passing true selects the faster duration and skips the
            // percentage label.
            ChangeValue(pro_currentExp.transform, pro_currentExp.fillAmount, playerstatemanager.CurrentExp / playerstatemanager.GetLevelExp(), true);
        }
    }

    public void ChangeValueOutDoor(bool _is_first = false) {
        ChangePlayerStateValue(button_outdoor, playerstatemanager.PlayerValueHappy, _is_first);
    }
    public void ChangevalueInDoor(bool _is_first = false) {
        ChangePlayerStateValue(button_indoor, playerstatemanager.PlayerValueIntelligence, _is_first);
    }
    public void ChangeValuekithenRoom(bool _is_first = false) {
        ChangePlayerStateValue(button_kitchenroom, playerstatemanager.PlayerValueHunger, _is_first);
    }
    public void ChangeValueBathRoom(bool _is_first = false) {
        ChangePlayerStateValue(button_bathroom, playerstatemanager.PlayerValueClean, _is_first);
    }
    public void ChangeValueBedRoom(bool _is_first = false) {
        ChangePlayerStateValue(button_bedroom, playerstatemanager.PlayerValueSleep, _is_first);
    }

    /// <summary>
    /// Values are treated as 0–100. The warning background shows at 30 or below, so 30 shows it and
    /// 30.5 hides it. The button must have children named SpriteProgressBg and SpriteProgress, and
    /// SpriteProgress needs a sibling CurrentValue; FindChild returns null otherwise, which throws
    /// here.
    /// </summary>
    void ChangePlayerStateValue(Transform _button, float _value, bool _is_first = false) {
        if (_value <= 30f) {
            _button.FindChild("SpriteProgressBg").gameObject.SetActive(true);
        } else {
            _button.FindChild("SpriteProgressBg").gameObject.SetActive(false);
        }
        if (_is_first) {
            // On the first pass the fill already equals the target, so the tween below has zero
            // duration, but the label still appears.
            _button.FindChild("SpriteProgress").GetComponent<UISprite>().fillAmount = _value / 100f;

        }
        // Example: fill 0.8 and a value of 50 tween from 0.8 to 0.5 over |0.8 − 0.5| × 10 = 3 s.
        ChangeValue(_button.FindChild("SpriteProgress"), _button.FindChild("SpriteProgress").GetComponent<UISprite>().fillAmount, _value / 100f);
    }

    /// <summary>
    /// Duration scales with the distance moved: a full bar takes 5 s for the level bar and 10 s for
    /// stat bars. The transform must carry both TweenFill and UISprite.
    /// </summary>
    void ChangeValue(Transform _button, float _current_value, float _next_value, bool _is_level = false) {
        TweenFill _sprite_fill = _button.GetComponent<TweenFill>();
        _sprite_fill.enabled = true;
        _sprite_fill.from = _current_value;
        _sprite_fill.to = _next_value;

        if (_is_level) {
            _sprite_fill.duration = Mathf.Abs(_current_value - _next_value) * 5;
        } else {
            _sprite_fill.duration = Mathf.Abs(_current_value - _next_value) * 10;
        }
        _sprite_fill.style = UITweener.Style.Once;
        // Resetting before playing restarts from the new from value, so a tween already running on
        // this bar is replaced mid-way.
        _sprite_fill.ResetToBeginning();
        _sprite_fill.PlayForward();

        // Only stat bars have a sibling CurrentValue label; the level bar is never passed here.
        if (!_is_level) {
            StartCoroutine(ChangeLabelValue(_button, _next_value));
        }
    }

    /// <summary>
    /// _button is the SpriteProgress transform. Re-enabling the label and resetting alpha brings
    /// back a label that an earlier fade or OnFinshTextValueChange hid.
    /// </summary>
    IEnumerator ChangeLabelValue(Transform _button, float _next_value) {
        var _label = _button.parent.FindChild("CurrentValue").GetComponent<UILabel>();
        _label.gameObject.SetActive(true);
        _label.alpha = 1f;

        var _sprite = _button.GetComponent<UISprite>();
        while (true) {
            // The cast truncates: a fill of 0.567 shows 56%.
            _label.text = ((int)(_sprite.fillAmount * 100f)) + "%";
            // The loop ends once the fill tween has finished. If the tween is restarted toward
            // another value before that, this coroutine keeps polling every 0.2 s.
            if (!_button.GetComponent<TweenFill>().enabled) {
                break;
            }
            yield return waitsecond;
        }
        // Holds the final percentage for half a second before the fade starts; the label needs a
        // TweenAlpha component.
        yield return new WaitForSeconds(0.5f);
        var tweenalpha = _label.GetComponent<TweenAlpha>();
        tweenalpha.enabled = true;
        tweenalpha.style = UITweener.Style.Once;
        tweenalpha.ResetToBeginning();
        tweenalpha.PlayForward();

    }

    /// <summary>
    /// Deactivates whatever object it is given; ChangeLabelValue reactivates the label on its next
    /// run.
    /// </summary>
    public void OnFinshTextValueChange(GameObject _obj) {
        _obj.SetActive(false);
    }

    public void OpenOutDoorScene() {
        OpenScene(PLayerStateManager.Room.OutDoor);
    }
    public void OpenLivingRoomScene() {
        OpenScene(PLayerStateManager.Room.LivingRoom);
    }
    public void OpenKitchenScene() {
        OpenScene(PLayerStateManager.Room.Kitchenroom);
    }
    public void OpenBedRoomScene() {
        OpenScene(PLayerStateManager.Room.BedRoom);
    }
    public void OpenBathRoomScene() {
        OpenScene(PLayerStateManager.Room.BathRoom);
    }

    /// <summary>
    /// is_first_load skips the same-room shortcut and ad counting; none of the calls in this class
    /// pass true.
    /// </summary>
    void OpenScene(PLayerStateManager.Room _room, bool is_first_load = false) {
        // Choosing the room already shown only refreshes the bars, without counting a change or
        // rebuilding the scene.
        if (_room == playerstatemanager.GetCurrentRoom() && !is_first_load) {
            InitPanelData();
        } else {
            #region ShouAds
            playerstatemanager.SetCurrentRoom(_room);

            if (!is_first_load) {
                // An ad needs changeRoomNumber to reach 10 × changeRoomShowAdsNumber, so each ad
                // shown raises the next threshold. With a show count of 1, the ad waits for 10
                // changes, the count becomes 2, and the counter restarts at 1, so the next ad
                // needs 20. While no interstitial is ready, the counter keeps growing and the ad
                // appears at the first change where one is ready.
                if (MobileAdsManager.main.IsInterstitialReady() && PlayerPrefsKey.changeRoomNumber >= 10 * PlayerPrefsKey.changeRoomShowAdsNumber) {
                    PlayerPrefsKey.changeRoomShowAdsNumber++;
                    PlayerPrefsKey.changeRoomNumber = 0;
                    MobileAdsManager.main.ShowInterstitialAds();
                }
                PlayerPrefsKey.changeRoomNumber++;
            }
            #endregion

            #region ShowScene

            #region BadRoomControl,UI
            // Returns the bathroom camera to its main position before the rooms are torn down.
            if (BathRoomUIControl.instance) {
                BathRoomUIControl.instance.BackToMainCameraposition();
            }
            #endregion

            #region Show
            // Every room is hidden, including the target, before the switch shows only the chosen
            // one. GetComponentInChildren(true) also searches inactive children; an active camera
            // controller is snapped to its start position. Only the camera field is null-checked,
            // so an assigned camera needs its player assigned too.
            if (outdoor_camera) {
                if (outdoor_camera.GetComponentInChildren<LivingRoomCameraController>(true).gameObject.activeSelf) {
                    outdoor_camera.GetComponentInChildren<LivingRoomCameraController>(true).MoveInitPostionIm();
                }
                outdoor_camera.SetActive(false);
                outdoor_player.SetActive(false);
            }
            if (livingroom_camera) {
                if (livingroom_camera.GetComponentInChildren<LivingRoomCameraController>(true).gameObject.activeSelf) {
                    livingroom_camera.GetComponentInChildren<LivingRoomCameraController>(true).MoveInitPostionIm();
                }
                livingroom_camera.SetActive(false);
                livingroom_player.SetActive(false);
                if (livingroom_dance) {
                    livingroom_dance.SetActive(false);
                }
            }
            if (bedroom_camera) {
                if (bedroom_camera.GetComponentInChildren<LivingRoomCameraController>(true).gameObject.activeSelf) {
                    bedroom_camera.GetComponentInChildren<LivingRoomCameraController>(true).MoveInitPostionIm();
                }
                bedroom_camera.SetActive(false);
                bedroom_player.SetActive(false);
                // Closing the panel on every switch means only the bedroom case below can reopen
                // it.
                if (_panelfullsleep) {
                    _panelfullsleep.SetActive (false);
                }
            }
            if (kitchen_camera) {
                if (kitchen_camera.GetComponentInChildren<LivingRoomCameraController>(true).gameObject.activeSelf) {
                    kitchen_camera.GetComponentInChildren<LivingRoomCameraController>(true).MoveInitPostionIm();
                }
                kitchen_camera.SetActive(false);
                kitchen_player.SetActive(false);


            }
            if (bathroom_camera) {
                if (bathroom_camera.GetComponentInChildren<LivingRoomCameraController>(true).gameObject.activeSelf) {
                    bathroom_camera.GetComponentInChildren<LivingRoomCameraController>(true).MoveInitPostionIm();
                }
                bathroom_camera.SetActive(false);
                bathroom_player.SetActive(false);
                bathroom_statetrgger.SetActive(false);
            }
            // The outdoor menu panel is hidden here and reopened only in the OutDoor case.
            if (OutDoorUIController.instance) {
                OutDoorUIController.instance.transform.FindChild("Panel_Menu").gameObject.SetActive(false);
            }
            #endregion

            #region shiftOpenScene
            switch (_room) {
                case PLayerStateManager.Room.OutDoor:
                    if (OutDoorUIController.instance) {
                        OutDoorUIController.instance.transform.FindChild("Panel_Menu").gameObject.SetActive(true);
                    }
                    if (outdoor_camera) {
                        outdoor_camera.SetActive(true);
                        outdoor_player.SetActive(true);
                        // The bundle identifier chooses per-build behaviour. Builds containing
                        // "giraffe" give plc the active room's mic and animation controllers and
                        // move SettingButton to y 250 outdoors or 110 indoors.
                        if (Application.bundleIdentifier.Contains("giraffe")) {
                            plc.SetPlayerObject(outdoor_player.GetComponent<AIGLMicController>(), outdoor_player.GetComponent<PlayerAniController>());
                            SettingButton.localPosition = new Vector3(SettingButton.localPosition.x, 250f, 0);
                        }
                    }
                    break;
                case PLayerStateManager.Room.LivingRoom:
                    if (livingroom_camera) {
                        livingroom_camera.SetActive(true);
                        livingroom_player.SetActive(true);
                        if (livingroom_dance) {
                            livingroom_dance.SetActive(true);
                        }
                        if (Application.bundleIdentifier.Contains("giraffe")) {
                            plc.SetPlayerObject(livingroom_player.GetComponent<AIGLMicController>(), livingroom_player.GetComponent<PlayerAniController>());
                            SettingButton.localPosition = new Vector3(SettingButton.localPosition.x, 110f, 0);
                        } else if (Application.bundleIdentifier.Contains("dalmatian")) {
                            CongnizeWeatherDal _dal = FindObjectOfType<CongnizeWeatherDal>();
                            if (_dal) {
                                _dal.CloseWeather();
                            }
                        }
                    }
                    break;
                case PLayerStateManager.Room.Kitchenroom:
                    if (kitchen_camera) {
                        kitchen_camera.SetActive(true);
                        kitchen_player.SetActive(true);
                        if (Application.bundleIdentifier.Contains("giraffe")) {
                            plc.SetPlayerObject(kitchen_player.GetComponent<AIGLMicController>(), kitchen_player.GetComponent<PlayerAniController>());
                            SettingButton.localPosition = new Vector3(SettingButton.localPosition.x, 110f, 0);
                        } else if (Application.bundleIdentifier.Contains("dalmatian")) {
                            CongnizeWeatherDal _dal = FindObjectOfType<CongnizeWeatherDal>();
                            if (_dal) {
                                _dal.CloseWeather();
                            }
                        }
                    }
                    break;
                case PLayerStateManager.Room.BedRoom:
                    if (bedroom_camera) {
                        bedroom_camera.SetActive(true);
                        bedroom_player.SetActive(true);
                        // The offer needs stored sleep at 88 or below and at least the 50 coins
                        // ButtonFullSleep deducts.
                        if (PlayerPrefsKey.GetStateSleepData() <= 88f && PlayerPrefsKey.GetGameCoins()>=50 && _panelfullsleep) {
                            _panelfullsleep.SetActive(true);
                        }
                        if (Application.bundleIdentifier.Contains("giraffe")) {
                            plc.SetPlayerObject(bedroom_player.GetComponent<AIGLMicController>(), bedroom_player.GetComponent<PlayerAniController>());
                            SettingButton.localPosition = new Vector3(SettingButton.localPosition.x, 110f, 0);
                        } else if (Application.bundleIdentifier.Contains("dalmatian")) {
                            CongnizeWeatherDal _dal = FindObjectOfType<CongnizeWeatherDal>();
                            if (_dal) {
                                _dal.CloseWeather();
                            }
                        }
                    }
                    break;
                case PLayerStateManager.Room.BathRoom:
                    if (bathroom_camera) {
                        bathroom_camera.SetActive(true);
                        bathroom_player.SetActive(true);
                        // The bathroom state trigger is active only while the bathroom is the
                        // shown room.
                        bathroom_statetrgger.SetActive(true);
                        if (Application.bundleIdentifier.Contains("giraffe")) {
                            plc.SetPlayerObject(bathroom_player.GetComponent<AIGLMicController>(), bathroom_player.GetComponent<PlayerAniController>());
                            SettingButton.localPosition = new Vector3(SettingButton.localPosition.x, 110f, 0);
                        } else if (Application.bundleIdentifier.Contains("dalmatian")) {
                            CongnizeWeatherDal _dal = FindObjectOfType<CongnizeWeatherDal>();
                            if (_dal) {
                                _dal.CloseWeather();
                            }
                        }
                    }
                    break;
            } 
            #endregion
            #endregion
        }
    }
}
