/*
 * A partial MonoBehaviour that runs a bubble-shooter level: it holds the scene references (UI
 * labels, colliders, bubble sprites, effect prefabs, audio clips) and the per-level state that the
 * rest of the partial class reads and writes. Start wires up ads, the grid, the visited array, the
 * ball pool, UI panels and effects before calling LoadNextLevel. Each FixedUpdate moves a fired
 * shooter by the corrected step from IsFinalParkingIndex and parks it, either through ParkBubble
 * or in a CreateMesh or MoveRotateControl box grid; in game type 6 it also lowers the board.
 * Update checks win or lose about every 0.1 s and then handles touch. Much of the shared state
 * lives in static CommonDataBubble fields.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

public partial class BubbleManager : MonoBehaviour
{
    private const int moveEditType = 80;
    /// <summary>
    /// Used by FixedUpdate in game type 6: the press timer grows by 0.02 per fixed step and fires
    /// at targetPress * 0.01 = 0.04, which is every second fixed step.
    /// </summary>
    [HideInInspector]
    public const int targetPress = 4;
    private const int EditType = 60;

    #region 

    //分数
    public UILabel levelScore;
    //获胜时候分数 用于计分计算 _score1.text 获得
    public UILabel WinLabelscore;

    public UILabel RewardLabelNum;

    public starManager starFlySet;

    public GameObject ShootPort;

    public GameObject lightningControll;



    [HideInInspector]
    public int indexMoveList;
    // 冰块能量
    public GameObject energyField;
    #endregion
    #region ice over
    /// <summary>
    /// Cleared together with the shooter's isEnergyCollision when an energy shot lands on an
    /// occupied box cell and is discarded.
    /// </summary>
    [HideInInspector]
    public bool _shooterEnergy;
    [HideInInspector]
    public bool haveEnergy;
    #endregion
    #region Colliders
    /// <summary>
    /// The five polygon colliders and five box colliders below are switched together by
    /// setColliderTrigger and setColliderCloseTrigger.
    /// </summary>
    public PolygonCollider2D pen1;
    public PolygonCollider2D pen2;
    public PolygonCollider2D pen3;
    public PolygonCollider2D pen4;
    public PolygonCollider2D pen5;
    public BoxCollider2D trigPen1;
    public BoxCollider2D trigPen2;
    public BoxCollider2D trigPen3;
    public BoxCollider2D trigPen4;
    public BoxCollider2D trigPen5;
    
    #endregion
    
    public GameObject monster_54;

    public UILabel popNumPrefab;
    public GameObject PrefectPopPrefab;

    //弹球父级
    public GameObject ball_parent;

    private Bubble collider_ball;

    public GameObject thePrefab;

    #region flatform

    //two hexagon flatform
    private Index park_index;
    private GameObject Meshes;
    private GameObject _Meshes;
    /// <summary>
    /// Chooses the parking branch in FixedUpdate: false parks through ParkBubble, true snaps the
    /// shooter into a box grid.
    /// </summary>
    private bool AddCollider;

    public GameObject CreateParent;
    private int hingeNumber;



    #endregion

    #region line move

    /// <summary>
    /// Reset to 0 by initData for each level.
    /// </summary>
    [HideInInspector] public int rowOfMoveR;
    private int numberTemp;
    [HideInInspector]
    public CreateMesh createMesh;
    /// <summary>
    /// initData resets colMax to 0 and colMin to 10, so the two start out inverted.
    /// </summary>
    private int colMax;
    private int colMin;

    /// <summary>
    /// Indexed by indexMoveList when CommonDataBubble.current_game_addType is 1, so indexMoveList
    /// must stay inside this list's range.
    /// </summary>
    public List<MoveRotateControl> MoveControlList = new List<MoveRotateControl>();



    public Transform underPressTrans;

    public GameObject pressLine, TopParent;
    /// <summary>
    /// Reused vector for the 0.2-unit downward translation of ball_parent in game type 6, so no new
    /// vector is built each step.
    /// </summary>
    private Vector3 pressVec;
    public GameObject blueLine, redLine;
    private bool pressColor = false;
    private float pressTime = 0f;
    /// <summary>
    /// Accumulates 0.02 per fixed step while costCoin is set in game type 6 and goes back to 0 each
    /// time the board is lowered.
    /// </summary>
    private float pressTimeSet;
    private float pressAudio;
    private Vector3 TouchMoveSet;
    private Vector3 setCreateVec;
    private Vector3 particlePosition;
    













    #endregion

    #region 救狗
    [HideInInspector]
    public List<GameObject> moveList = new List<GameObject>();
    [HideInInspector]
    public List<int> moveListEdit = new List<int>();
    public GameObject SavaAnimation_dogbone, SavaAnimation_dogbone2;
    public Transform SavaAnimationEndPos;
    #endregion

    #region firwork
    //发射的弹球类对象
    private Bubble reward_ball;


    /// <summary>
    /// Frame-time accumulator that Update uses to run the win/lose check about every 0.1 s instead
    /// of every frame.
    /// </summary>
    private float timewinUpdate = 0;
    #endregion

    #region isBouncedifferent
    /// <summary>
    /// FixedUpdate normalizes PositionOfCollider into the new flight direction on a bounce and
    /// stores the shooter's position at that moment in BouncePosition; initData resets
    /// BouncePosition to GetShooterPosition().
    /// </summary>
    [HideInInspector]
    public Vector3 PositionOfCollider, BouncePosition;
    private bool haveBounce;
    private bool shouldPark;
    private bool Bounce;
    #endregion
    private bool haveScheme;

    #region flamingo param
    [HideInInspector]
    public bool costCoin, isGuide, isFingerTouch, isCanTouch;
    private bool isLineTouch, isCancleTouch;
    private Vector3[] path_saveLine;
    private float angleOfLine;
    private bool isRight;
    private float xPoint;
    private float yPoint;
    private float x1Point;
    private float y1Point;
    private MonsterAnimMashineController DropMonster;
    private BigMonsterAnimMashineController RotateMonster;
    #endregion

    #region Games Props

    //发射物
    public GameObject ball;

    //发射物发射节点
    public GameObject shoot_point;
    /// <summary>
    /// Screen-space position of shoot_point, computed in initData with
    /// Camera.main.WorldToScreenPoint.
    /// </summary>
    public Vector3 shoot_point_move;

    public GameObject fraction;

    //----------------以下运行时被赋值------------------------

    //气泡所在的格子
    [HideInInspector]
    public BubbleGrid _grid;

    //发射的弹球类对象
    [HideInInspector]
    public Bubble _shooter;

    [HideInInspector]
    public Bubble _next;

    //是否碰撞吸附上去
    public bool _fired;
    /// <summary>
    /// While true, Update returns before UpdateTouch, so no new input is taken.
    /// </summary>
    public bool _firedJudge;

    private bool ball_is_move = false;
    //判断是否能碰撞的范围
    public LBRect _boundRect;
    #endregion

    #region Sound
    public AudioClip gamebgclip1;
    public AudioClip win_end_bg;
    public AudioClip win;
    public AudioClip faild;

    //PropsBoomSoundControl
    public AudioClip btn_click;//0
    public AudioClip stickClip;//1
    public AudioClip destroyGroupClip;//2
    public AudioClip reboundClip;//3
    public AudioClip shoot01;//4
    public AudioClip shoot02;//4
    public AudioClip shoot03;//5
    public AudioClip exchange;//6
    public AudioClip reciprocal_tenball;//7
    public AudioClip cleanball;//8
    public AudioClip clourball;//9
    public AudioClip boom0;//10
    public AudioClip boom1;
    public AudioClip boom2;
    public AudioClip boom3;
    public AudioClip cool;//14
    public AudioClip good;
    public AudioClip greate;
    public AudioClip timeover;
    public AudioClip daojishi;
    public AudioClip savedog;
    public AudioClip dropMonster;
    public AudioClip winflower;
    public AudioClip winhecai;
    public AudioClip winstarone;
    public AudioClip winstartwo;
    public AudioClip winstarthree;

    public AudioClip boom_blast;//爆炸
    public AudioClip boom_bubbleball;//泡泡球
    public AudioClip boom_clean;//清理
    public AudioClip boom_color;//染色
    public AudioClip boom_covering;//掩盖
    public AudioClip boom_transverse;//横向清
    public AudioClip boom_turncolor;//转色
    public AudioClip boom_vortext;//漩涡
    public AudioClip boom_ice;//冰冻
    public AudioClip boom_snow;//雪地
    public AudioClip boom_zengjia;//增加
    public AudioClip boom_jianshao;//减少

    public AudioClip getballeffect;
    public AudioClip mainscenegetstar;
    public AudioClip fiveShoot;
    public AudioClip moveToPoint;

    //peng
    public AudioClip bubble_hit3;
    public AudioClip reward_sound;

    public AudioClip lightSound;

    public AudioClip pressAlert;


    #endregion

    #region 泡泡sprite
    //气泡的外形种类，这里不能用枚举（枚举下必须是int型，不能图片类）	
    public Sprite _bubble_1;
    public Sprite _bubble_2;
    public Sprite _bubble_3;
    public Sprite _bubble_4;
    public Sprite _bubble_5;
    public Sprite _bubble_6;
    public Sprite _bubble_7;
    public Sprite _bubble_8;

    public Sprite _bubble_11;
    public Sprite _bubble_12;
    public Sprite _bubble_13;
    public Sprite _bubble_14;

    //新增2渐变
    public Sprite _bubble_31;
    public Sprite _bubble_33;
    public Sprite _bubble_34;
    public Sprite _bubble_35;

    //new2
    public Sprite _bubble_36;
    public Sprite _bubble_37;
    public Sprite _bubble_38;
    //new5
    public Sprite _bubble_38_0;
    public Sprite _bubble_41;
    public Sprite _bubble_42;
    public Sprite _bubble_43;
    public Sprite _bubble_44;
    public Sprite _bubble_45;

    //new6
    public Sprite _bubble_49;

    //new7
    public Sprite _bubble_51;
    public Sprite _bubble_52;

    //new19
    public Sprite _bubble_57;
    public Sprite _bubble_58;

    //new22
    public Sprite _bubble_70;

    //new24
    public Sprite _bubble_72;
    public Sprite _bubble_73;
    public Sprite _bubble_75;
    public Sprite _bubble_76;

    public Sprite _bubble_78;

    public Sprite _bubble_97;
    public Sprite _bubble_99;
    #endregion

    #region 动画
    //特效预设
    public GameObject effect1;
    public GameObject effect2;
    public GameObject effect3;
    public GameObject effect4;
    public GameObject effect5;
    public GameObject effect6;
    public GameObject effect7;
    public GameObject effect8;
    public GameObject effect9;
    public GameObject effect10;
    public GameObject effect11;
    public GameObject effect12;
    public GameObject effect13;
    public GameObject effect14;
    public GameObject effect15;
    public GameObject effect16;
    public GameObject effect17;
    public GameObject effect18;
    [HideInInspector]
    public GameObject effect19;
    public GameObject effect20;
    public GameObject effect21;
    public GameObject effect22;
    public GameObject effect23;
    public GameObject effect24;
    public GameObject effect25;
    public GameObject effect26;
    public GameObject effect27;
    public GameObject effect28;
    public GameObject effect29;
    public GameObject effect30;
    public GameObject effect31;


    public GameObject effect_ball_30;
    public GameObject effect_ball_98;
    //tuowei effect
    public GameObject baiquan;
    private GameObject subEffect;

    //20140722
    public GameObject fiveshooteffect;
    public GameObject tuowei;
    public GameObject loseText1, loseText2;
    public GameObject xuanwo;
    private GameObject win_xuanwo;
    public GameObject winWhitePrefab;
    [HideInInspector]
    public GameObject tuoweiEffect;
    #endregion

    //----------------以上运行时被赋值------------------------

    #region 方向&位移
    [HideInInspector]
    public float _dx = 0;
    [HideInInspector]
    public float _dy = 0;

    //已经检查过的状态
    private bool[,] _visited;
    #endregion


    #region panel
    //画布
    private GameObject canvas;

    //panel物体
    private GameObject planbg;
    private GameObject planwin;
    private GameObject planlose;
    private GameObject planbuybubble;
    private GameObject BuyBubbleSet;
    private GameObject planbuytime;
    private GameObject BuyTimeOk;
    private GameObject BuyTimeSet;
    private GameObject hugePopEffectpos;

    public GameObject StarImageLeft;
    public GameObject StarImageMiddle;
    public GameObject StarImageRight;

    //剧情
    private GameObject plane_animation;//Plane_animation  plane_jiaodi2_up  plane_jiaodi2_down
    //主页物体
    private GameObject panelMain;
    private GameObject levelTarget;
    public GameObject monsterC;
    public GameObject bullbegin, bullend;
    private bullpath bull_path;
    [HideInInspector]
    public GameObject panelFinger;
    private Sprite_Animation sprite_animation;
    private int current_max_rows = 0;

    //初始化值
    private bool is_first_loader;
    /// <summary>
    /// When true, Update returns early and FixedUpdate skips the board press; initData clears it
    /// for a new level.
    /// </summary>
    public bool iswinorlose = false;


    /// <summary>
    /// Gates WinOrLose in Update; initData sets it to false, so no win/lose check runs until
    /// something else sets it.
    /// </summary>
    private bool gamecanstar = false;
    //1.Target_number
    private float Target_current_time = 0.0f;
    public int Target_current_number = 0;
    public int Target_quantity = 0;

    //特效物体数组，对象池用来管理
    private GameObject[] ParticleExamples;

    //气泡的种类
    private Bubble.Type bubble_tag = Bubble.Type.None;
    private Bubble.Type bubble_tag2 = Bubble.Type.None;

    private Vector3 Begin_point;

    public bool ball_is_fire;

    public bool AdsReward;
    public GameObject AdsRewardBox;
    public GameObject RewardBubble;
    public ProgressChange p_change;
    public numChanged n_change;
    public Propsscript p_clour;
    public Propsscript p_clean;
    public UILabel ShootBallNumber;
    public GameObject reward_change;
    [HideInInspector]
    public RewardProgress rewardChangeScri;
    #endregion

    #region linemove

    float current_x;
    float current_y;
    public GameObject LineQiu;

    /// <summary>
    /// Reused vector that carries the corrected final position into ParkBubble.
    /// </summary>
    Vector3 SetPoint;
    Vector3 SetLine;

    public Sprite[] sprite_qiu;

    //1.line_type
    Bubble.Type LineType = Bubble.Type.None;
    private int current_line_point = 0;
    private int left_point;
    private int right_point;
    private bool left_is_canRecord = false;
    private bool right_is_canRecord = false;
    private bool reward_is_special_ball;

    private bool HitCreateBomb = false;

    private GameObject lineMesh;
    #endregion

    #region Ads interstislia
    [HideInInspector]
    public bool IsInterstisialsAdReady = false;
    private int last_row_count = 0;
    #endregion

    #region Google
    private GoogleMobileAdBanner banner1;
    #endregion

    #region number

    /// <summary>
    /// Reset to 0 by initData for each level.
    /// </summary>
    private float type_5_wait_time;


    #endregion

    #region Lightning

    private GameObject GoogleSave;//用来保存googleplus初始化数据

    #endregion

    #region  New for ball_tag equal 97
    //track list
    [HideInInspector]
    public List<GameObject> squares = new List<GameObject>();
    private Finger fingerSet;
    #endregion

    #region  line
    /// <summary>
    /// Starts at 5 and is set back to 5 by initData for each level.
    /// </summary>
    private int AddLine = 5;
    #endregion

    #region  levelup
    [HideInInspector]
    public SpawnPool ballPool = null;
    #endregion

    [HideInInspector]
    public bool isFirstTouch = true;

    /// <summary>
    /// The order matters: the grid, _visited, ballPool, panels and effects are all set before
    /// LoadNextLevel. level_number is forced to 1 before InitAds, so the check 1 % 2 == 0 fails and
    /// no interstitial is requested at start.
    /// </summary>
    void Start()
    {
        CommonDataBubble.level_number = 1;
        InitAds();

        _grid = GetComponent<BubbleGrid>();
        _visited = new bool[G.rows, G.cols];

        rewardChangeScri = reward_change.GetComponent<RewardProgress>();

        // 对象池
        ballPool = PoolManager.Pools["poolBall"];

        playBgAndMusic();

        InitPanel();

        initEffect();
        LoadNextLevel();
        StartCoroutine("CheckForDeletedParticles");

    }


    void FixedUpdate()
    {
        // Runs only while a shot is in flight.
        if (_fired && _shooter != null)
        {
            //保存发射物位置
            Vector3 t = _shooter.transform.position;
            float _x = t.x;
            float _y = t.y;

            //碰撞后速度矢量
            if (_shooter.isCollision)
            {
                _dx = PositionOfCollider.normalized.x;
                _dy = PositionOfCollider.normalized.y;
                BouncePosition = _shooter.transform.position;
                _shooter.isCollision = false;
                return;
            }

            //如果发射能量球不让压墙
            if (_shooter.isEnergyCollision)
            {
                return;
            }

            //得到修正后的位置。
            ParkingStateInfo psi = IsFinalParkingIndex(G.bubbleSpeed, collisionEpsilon, _x, _y, _dx, _dy, true);
            _dx = psi.dx;
            _dy = psi.dy;
            _x = psi.x;
            _y = psi.y;

            //计算碰撞位置，碰撞上去
            if (psi.final && !AddCollider)
            {
                //跳到最终位置
                SetPoint.Set(_x, _y, 0);
                ParkBubble(SetPoint);
            }
            else if (psi.final && AddCollider)
            {

                // Add type 1 parks into the MoveRotateControl picked by indexMoveList; any other
                // value uses createMesh.
                if (CommonDataBubble.current_game_addType == 1)
                {
                    _shooter.gameObject.transform.parent = MoveControlList[indexMoveList].BallOfContain.transform;
                    GameObject g = MoveControlList[indexMoveList].GetSquare(_shooter.row, _shooter.col).gameObject;
                    _shooter.gameObject.transform.position = g.transform.position;
                    MoveControlList[indexMoveList].boxGrid.Set(_shooter.row, _shooter.col, _shooter);
                }
                else
                {
                    // If the target cell is already taken, the shot is thrown away. Its trail is
                    // despawned, the energy flags are cleared, it is removed with the boom0 sound,
                    // firing stops, and a new shooter is loaded. The return comes before
                    // boxGrid.Set, so the existing cell is not overwritten.
                    if (createMesh.boxGrid.Get(_shooter.row, _shooter.col))
                    {
                        if (tuoweiEffect)
                        {
                            ballPool.Despawn(tuoweiEffect.transform, ballPool.transform);
                            tuoweiEffect = null;
                        }
                        _shooter.isEnergyCollision = false;
                        _shooterEnergy = false;
                        _shooter.BeginRemove(0.01f, boom0);
                        _shooter = null;
                        _fired = false;
                        LoadShooterBubble();
                        return;
                    }


                    // Reparenting before copying the square's position keeps the ball attached to
                    // the container that moves or rotates, and the boxGrid entry makes it part of
                    // that grid.
                    _shooter.gameObject.transform.parent = createMesh.BallOfContain.transform;
                    GameObject g = createMesh.GetSquare(_shooter.row, _shooter.col).gameObject;
                    _shooter.gameObject.transform.position = g.transform.position;
                    createMesh.boxGrid.Set(_shooter.row, _shooter.col, _shooter);
                }


                // The trail is despawned once and the reference is nulled, so a later check cannot
                // despawn it again.
                if (tuoweiEffect)
                {
                    ballPool.Despawn(tuoweiEffect.transform, ballPool.transform);
                    tuoweiEffect = null;
                }
                RemoveHitEffect();

                // checkBall must be set before StopBubble, which works on the ball that just
                // landed.
                if (CommonDataBubble.current_game_addType == 1)
                {
                    MoveControlList[indexMoveList].checkBall = _shooter;
                    MoveControlList[indexMoveList].StopBubble();
                }
                else
                {
                    createMesh.checkBall = _shooter;
                    createMesh.StopBubble();

                }


            }
            else if (_shooter)
            {
                _shooter.transform.Translate(_x - t.x, _y - t.y, 0);
            }
            else
            {
                LoadShooterBubble();
            }


        }

        //鸟人
        if (!CommonDataBubble.game_is_pause && !iswinorlose && CommonDataBubble.current_game_type == 6)
        {
            if (costCoin)
            {
                pressTimeSet += 0.02f;
                if (pressTimeSet >= targetPress * 0.01f)
                {
                    pressTimeSet = 0f;
                    _boundRect.top -= 0.2f;
                    pressVec.Set(0, -0.2f, 0);
                    ball_parent.transform.Translate(pressVec);
                    UpdateUnderpressure();
                }
            }
        }

    }


    void Update()
    {
        // While paused or after the level ends, only a pending line-cancel is handled, once, and
        // the rest of Update is skipped.
        if (CommonDataBubble.game_is_pause || iswinorlose)
        {
            if (isCancleTouch)
            {
                ClearLingArrayPoint();
                isCancleTouch = false;
            }
            return;
        }
        // Game type 1 passes the accumulated time to WinOrLose, and other types pass 0. Example at
        // 0.033 s frames: the fourth frame reaches 0.132 > 0.1, so WinOrLose(0.132) runs, then the
        // sum resets. Time that builds up while gamecanstar is false is thrown away.
        if (CommonDataBubble.current_game_type == 1)
        {

            timewinUpdate += Time.deltaTime;
            if (timewinUpdate > 0.1f)
            {
                if (!iswinorlose && gamecanstar)
                {
                    WinOrLose(timewinUpdate);
                }
                timewinUpdate = 0;
            }
        }
        else
        {

            timewinUpdate += Time.deltaTime;
            if (timewinUpdate > 0.1f)
            {
                timewinUpdate = 0;
                if (!iswinorlose && gamecanstar)
                {
                    WinOrLose(0);
                }
            }
        }

        // Touch input is ignored during a guide and while a shot is still being judged.
        if (isGuide || _firedJudge)
        {
            return;
        }

        UpdateTouch();
    }


    /// <summary>
    /// Both OnInterstitialLoaded, which is empty, and OnInterstisialsLoaded are subscribed to the
    /// load event. The second one sets IsInterstisialsAdReady, and opening an ad clears it. Each
    /// call adds the handlers again.
    /// </summary>
    private void InitAds()
    {
        banner1 = null;
        if (!GoogleMobileAd.IsInited)
        {
            GoogleMobileAd.Init();
        }
        GoogleMobileAd.OnInterstitialLoaded += OnInterstitialLoaded;
        GoogleMobileAd.OnInterstitialLoaded += OnInterstisialsLoaded;
        GoogleMobileAd.OnInterstitialOpened += OnInterstisialsOpen;
        GoogleMobileAd.OnAdInAppRequest += OnInAppRequest;

        // An interstitial is started and loaded only on even level numbers, and isAdsShowed is
        // cleared at that point.
        if (CommonDataBubble.level_number % 2 == 0)
        {
            GoogleMobileAd.StartInterstitialAd();
            GoogleMobileAd.LoadInterstitialAd();
            CommonDataBubble.isAdsShowed = false;
        }
    }
    
    private void InitPanel()
    {
        // All panels are looked up by their hierarchy names; if a name is missing, Find returns
        // null and the following .gameObject throws a NullReferenceException.
        canvas = GameObject.Find("UI Root");
        planbg = canvas.transform.Find("PanelBG").gameObject;
        planwin = canvas.transform.Find("Panelwin").gameObject;
        planlose = canvas.transform.Find("Panellose").gameObject;
        planbuybubble = canvas.transform.Find("Panel_buy_bubble").gameObject;
        BuyBubbleSet = planbuybubble.transform.FindChild("SetButton").gameObject;
        planbuytime = canvas.transform.Find("Panel_buy_time").gameObject;
        BuyTimeSet = planbuytime.transform.FindChild("SetButton").gameObject;
        BuyTimeOk = planbuytime.transform.FindChild("Buttonok").gameObject;
        hugePopEffectpos = GameObject.Find("HugePopFire1");

        panelMain = canvas.transform.Find("PanelMain").gameObject;
        levelTarget = panelMain.transform.Find("LevelTarget").gameObject;

        plane_animation = GameObject.Find("Plane_animation");
        sprite_animation = plane_animation.GetComponent<Sprite_Animation>();

        lineMesh = GameObject.Find("lineMesh");

        panelFinger = canvas.transform.Find("PanelFinger").gameObject;

        createMesh = CreateParent.GetComponent<CreateMesh>();

        bull_path = bullbegin.GetComponent<bullpath>();

        // Called last because it parents the line clones under lineMesh, which is looked up above.
        initLineArray();
    }

    /// <summary>
    /// Does nothing when no banner has been created.
    /// </summary>
    public void DestroyAdsView()
    {
        if (banner1 != null)
        {
            GoogleMobileAd.DestroyBanner(banner1.id);
            banner1 = null;
        }
    }
    /// <summary>
    /// Creates a bottom-centre smart banner and keeps its reference so DestroyAdsView can remove it
    /// by id.
    /// </summary>
    public void showAds()
    {
        banner1 = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
    }


    private void OnInterstitialLoaded()
    {
    }
    private void OnInterstisialsLoaded()
    {
        IsInterstisialsAdReady = true;
    }
    private void OnInterstisialsOpen()
    {
        IsInterstisialsAdReady = false;
    }
    /// <summary>
    /// Every in-app request from the ad SDK is answered with a failure resolution, whatever the
    /// productId.
    /// </summary>
    private void OnInAppRequest(string productId)
    {
        GoogleMobileAd.RecordInAppResolution(GADInAppResolution.RESOLUTION_FAILURE);
    }
    private void HandleInterstitialDidFailWithErrorAction()
    {
        IsInterstisialsAdReady = false;
    }
    private void HandleInterstitialAdDidLoadAction()
    {
    }
    private void HandleInterstitialAdDidFinishAction()
    {
    }

    /// <summary>
    /// Tags 1, 2 and 3 map to the left, middle and right star images; any other tag is ignored.
    /// </summary>
    public void setStarImage(int tag, bool var)
    {
        switch (tag)
        {
            case 1:
                StarImageLeft.SetActive(var);
                break;

            case 2:
                StarImageMiddle.SetActive(var);
                break;

            case 3:
                StarImageRight.SetActive(var);
                break;
        }
    }

    /// <summary>
    /// Collects the 31 effect prefabs in a fixed order so other code can pick an effect by array
    /// index.
    /// </summary>
    private void initEffect()
    {
        //生成特效参数
        List<GameObject> myArrayList = new List<GameObject>();
        myArrayList.Add(effect1);
        myArrayList.Add(effect2);
        myArrayList.Add(effect3);
        myArrayList.Add(effect4);
        myArrayList.Add(effect5);
        myArrayList.Add(effect6);
        myArrayList.Add(effect7);
        myArrayList.Add(effect8);
        myArrayList.Add(effect9);
        myArrayList.Add(effect10);
        myArrayList.Add(effect11);
        myArrayList.Add(effect12);
        myArrayList.Add(effect13);
        myArrayList.Add(effect14);
        myArrayList.Add(effect15);
        myArrayList.Add(effect16);
        myArrayList.Add(effect17);
        myArrayList.Add(effect18);
        myArrayList.Add(effect19);
        myArrayList.Add(effect20);
        myArrayList.Add(effect21);
        myArrayList.Add(effect22);
        myArrayList.Add(effect23);
        myArrayList.Add(effect24);
        myArrayList.Add(effect25);
        myArrayList.Add(effect26);
        myArrayList.Add(effect27);
        myArrayList.Add(effect28);
        myArrayList.Add(effect29);
        myArrayList.Add(effect30);
        myArrayList.Add(effect31);
        this.ParticleExamples = myArrayList.ToArray();
    }

    //初始化游戏里需要的参数
    void initData()
    {

        // Resets the static CommonDataBubble counters and flags and this component's per-level
        // fields, then calls initTopNum and initOtherData. It reads Camera.main and
        // GetShooterPosition, so the camera and shoot point must already exist.
        CommonDataBubble.menulayer_iscanplay = true;
        CommonDataBubble.game_is_pause = false;
        CommonDataBubble.current_bull_number = 0;
        CommonDataBubble.current_Fraction = 0.0f;
        CommonDataBubble.max_Fraction = 0.0f;
        CommonDataBubble.current_level_add_coin = 0;
        CommonDataBubble.Combo_number = 0;
        CommonDataBubble.Combo_RewardBull = 0;
        CommonDataBubble.current_game_time = 0;
        CommonDataBubble.current_game_star = 0;
        CommonDataBubble.time_model_show = true;

        CommonDataBubble.game_is_end = false;

        Target_current_time = 0.0f;
        Target_current_number = 0;
        gamecanstar = false;
        iswinorlose = false;
        ball_is_fire = false;

        _fired = false;

        costCoin = false;

        levelScore.text = "0";

        type_5_wait_time = 0f;

        // Uses Camera.main, so a camera tagged MainCamera must be in the scene.
        shoot_point_move = Camera.main.WorldToScreenPoint(shoot_point.transform.position);

        hingeNumber = 0;

        CommonDataBubble.current_game_addType = 0;
        rowOfMoveR = 0;
        colMax = 0;
        colMin = 10;
        AddLine = 5;

        CommonDataBubble.moveModeAlive = false;

        ShootBallNumber.text = "0";

        monster_54.SetActive(false);

        starFlySet.Reset();

        haveBounce = false;

        BouncePosition = GetShooterPosition();
        haveScheme = false;

        LineType = Bubble.Type.None;

        rewardChangeScri.setValue(0);

        initTopNum();

        initOtherData();
    }
    //调节碰撞体
    private void setColliderTrigger()
    {
        // Turns every wall collider into a trigger, so bodies pass through them and only raise
        // trigger events; setColliderCloseTrigger below undoes this.
        pen1.isTrigger = true;
        pen2.isTrigger = true;
        pen3.isTrigger = true;
        pen4.isTrigger = true;
        pen5.isTrigger = true;

        trigPen1.isTrigger = true;
        trigPen2.isTrigger = true;
        trigPen3.isTrigger = true;
        trigPen4.isTrigger = true;
        trigPen5.isTrigger = true;
    }

    /// <summary>
    /// Makes all ten wall colliders solid again.
    /// </summary>
    private void setColliderCloseTrigger()
    {
        pen1.isTrigger = false;
        pen2.isTrigger = false;
        pen3.isTrigger = false;
        pen4.isTrigger = false;
        pen5.isTrigger = false;

        trigPen1.isTrigger = false;
        trigPen2.isTrigger = false;
        trigPen3.isTrigger = false;
        trigPen4.isTrigger = false;
        trigPen5.isTrigger = false;
    }

    /// <summary>
    /// Destroys the GameObjects of monster bubbles and type-98 bomb controls left from the previous
    /// level, skipping entries Unity already destroyed, and then empties both lists.
    /// </summary>
    private void initOtherData()
    {
        for (var i = 0; i < ball_monster_list.Count; i++)
        {
            if (ball_monster_list[i])
            {
                Destroy(ball_monster_list[i].gameObject);
            }
        }
        ball_monster_list.Clear();


        for (var i = 0; i < ball_98_list.Count; i++)
        {
            if (ball_98_list[i])
            {
                Destroy(ball_98_list[i].gameObject);
            }
        }
        ball_98_list.Clear();

    }

    /// <summary>
    /// Only sets reward_is_special_ball; the reward itself is applied by code that reads the flag.
    /// </summary>
    public void RewardSpecialBall()
    {
        reward_is_special_ball = true;
    }

    /// <summary>
    /// The early return lets this run at most once per component. Each later index i lines up
    /// across all the parallel lists because they grow together from empty.
    /// </summary>
    void initLineArray()
    {
        if (linearray.Count > 0)
        {
            return;
        }

        // Builds linepoint_numner (20) triples of LineQiu clones, for start, middle and end dots,
        // all hidden at first, with the middle and end flags set to true.
        for (int i = 0; i < linepoint_numner; i++)
        {
            GameObject clone = GameObject.Instantiate(LineQiu) as GameObject;
            clone.transform.parent = lineMesh.transform;
            linearray.Add(clone);
            linearray_render.Add(clone.GetComponent<SpriteRenderer>());
            linearray_render[i].enabled = false;
            linearray[i].transform.parent = lineMesh.transform;
            // Stores the clone's spawn position as the starting value for this dot.
            linearray_position.Add(clone.transform.position);


            GameObject clones = GameObject.Instantiate(LineQiu) as GameObject;
            clones.transform.parent = lineMesh.transform;
            linearray_mRender.Add(clones.GetComponent<SpriteRenderer>());
            linearray_mRender[i].enabled = false;
            linearray_middle.Add(clones);
            linearray_middle_bool.Add(true);

            GameObject clonee = GameObject.Instantiate(LineQiu) as GameObject;
            clonee.transform.parent = lineMesh.transform;
            linearray_eRender.Add(clonee.GetComponent<SpriteRenderer>());
            linearray_eRender[i].enabled = false;
            linearray_end.Add(clonee);
            linearray_end_bool.Add(true);

        }

        // Run only after all 20 triples exist, since it works on the filled line lists.
        lineOfBull();
    }

    #region current use
    /// <summary>
    /// Number of rows treated as visible; starts at 8.
    /// </summary>
    int show_rows = 8;

    //动画
    List<GameObject> onScreenParticles = new List<GameObject>();

    //line tip rotation
    List<GameObject> linearray = new List<GameObject>();
    List<SpriteRenderer> linearray_render = new List<SpriteRenderer>();
    List<Vector3> linearray_position = new List<Vector3>();
    List<GameObject> linearray_middle = new List<GameObject>();
    List<SpriteRenderer> linearray_mRender = new List<SpriteRenderer>();
    List<bool> linearray_middle_bool = new List<bool>();
    List<GameObject> linearray_end = new List<GameObject>();
    List<SpriteRenderer> linearray_eRender = new List<SpriteRenderer>();
    List<bool> linearray_end_bool = new List<bool>();
    /// <summary>
    /// Number of aiming-line dots per list; initLineArray creates this many clones for each of the
    /// three lists.
    /// </summary>
    int linepoint_numner = 20;
    List<GameObject> top_nume = new List<GameObject>();
    public List<Bubble> ball_monster_list = new List<Bubble>();
    /// <summary>
    /// Reusable row and column index, starting at (0, 0).
    /// </summary>
    Index HitIndex = new Index(0, 0);
    public List<CreateBombControl> ball_98_list = new List<CreateBombControl>();

    // 98视频引导
    private WaitForSeconds effectSeconds = new WaitForSeconds(1.0f);

    #endregion

    private float _shootingAngle = 90f;//calculating in axes X vector of shooting

    public int timeBeforeNewRoot = 3;

    /// <summary>
    /// Tolerance passed to IsFinalParkingIndex on every fixed step; because it is public, the
    /// inspector value overrides 0.82.
    /// </summary>
    public float collisionEpsilon = 0.82f;

}
