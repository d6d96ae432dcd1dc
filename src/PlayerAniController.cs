/*
 * Drives one animal character's Animator, audio and scene props in response to UI action buttons
 * and screen touches. Awake looks up only the prop controllers that the current PlayerType needs.
 * ClickAniButton sends the action to a per-animal handler, which sets the "ActionType" integer,
 * fires "EnterAction" unless a "BigAction" state is already playing, starts or stops props and
 * plays the matching BigActions clip. Update raycasts clicks against the "AniPlayer" layer: the
 * Bear gets a physics hit reaction, other animals get touch animations chosen by collider name,
 * and a horizontal drag of more than 80 pixels adds a swipe animation. CurrentState and Anitype
 * carry the last chosen action between calls, and most actions end by raising a room stat through
 * PLayerStateManager.
 */
using UnityEngine;
using RootMotion.FinalIK;
using DG.Tweening;

/// <summary>
/// Expects an Animator on the same GameObject. A RepeatStateMachine there is optional and, when
/// present, is set back to PlayAction whenever an action, touch or EnterGame starts.
/// </summary>
public class PlayerAniController : MonoBehaviour
{
    /// <summary>
    /// Picks scene-specific behaviour. Kitchen skips the greeting clip in OnEnable. Kitchen and
    /// Living capture the idle pose lazily in ResetPlayer. OutDoor with the Giraffe and BathRoom
    /// with the Cat capture it in Start.
    /// </summary>
    public enum SceneType
    {
        OutDoor,
        Kitchen,
        Living,
        BedRoom,
        BathRoom,
        SmallGame
    }
    /// <summary>
    /// Chooses which prop controllers Awake looks up, which handler ClickAniButton calls, and which
    /// blend shape index the sleep methods drive. Chihuahua, Basset and Seal share OtherAniSet, and
    /// only the Bear uses ClickReaction for clicks.
    /// </summary>
    public enum PlayerType
    {
        Dog,
        Cat,
        Bear,
        Poodle,
        Dalmation,
        Giraffe,
        Lion,
        Chihuahua,
        Basset,
        Seal
    }

    public PlayerType CurrentPlayerType;
    public SceneType CurrentScene;
    public CrazyMinnow.SALSA.RandomEyes3D EyesSet;
    /// <summary>
    /// Scales the ray direction passed to HitReaction.Hit when the Bear is clicked; with the
    /// default of 1 the force vector is just the unit ray direction.
    /// </summary>
    [SerializeField]
    private float hitForce = 1f;
    [SerializeField]
    private HitReaction hitReaction;
    /// <summary>
    /// Pose that ResetPlayer returns the animal to. For Kitchen and Living, Vector3.zero also means
    /// "not captured yet", so ResetPlayer records the current pose the first time it runs there.
    /// </summary>
    private Vector3 idlePosition = Vector3.zero;
    private MoveBallController moveBall;
    private MoveBone moveBone;
    private MoveSmallBallControl moveSmallBall;
    public GameObject HandBone;
    public GameObject SmallBall;
    private MoveFish moveFishSet;
    public GameObject Fish;
    public GameObject Fish2;
    private MoveApple appleSet;
    private MovePlayer movePlayerSet;
    private MoveCamera moveCameraSet;
    /// <summary>
    /// Bear-only record of the running action, with 0 meaning none. Values 2 and 4 block clicks and
    /// speech, and any value above 0 blocks touch animations in ClickPartsAni.
    /// </summary>
    private int Anitype;
    private MoveDalmatianProps moveDalProps;
    private MoveBarBell Barbell;
    private MoveAppleLion appleLion;




    /// <summary>
    /// The Giraffe is parented under playerWaterTrans for the drinking action and moved back under
    /// that transform's parent afterwards.
    /// </summary>
    [Header("Giraffe")]
    public Transform playerWaterTrans;
    private Vector3 playerOriginalPos;
    /// <summary>
    /// CameraTrans is tweened to CameraTargetTrans for drinking and back to CameraOriginalPos
    /// afterwards. That position and playerOriginalPos are captured only in Start for the OutDoor
    /// Giraffe.
    /// </summary>
    public Transform CameraTrans;
    public Transform CameraTargetTrans;
    private Vector3 CameraOriginalPos;



    /// <summary>
    /// Seal only: when set, the Seal is snapped to this transform's position on most actions, on
    /// touches, and when talking or listening starts.
    /// </summary>
    public Transform other;


    /// <summary>
    /// BigActions is indexed by action number minus one, so action 1 plays element 0. TouchActions
    /// uses 0 to 3 for the four body parts, 4 for both swipes and 5 for the greeting in OnEnable
    /// and EnterGame.
    /// </summary>
    public AudioClip[] BigActions;
    public AudioClip[] TouchActions;
    public AudioSource AudioSet;
    public SkinnedMeshRenderer BlendShapes;
    /// <summary>
    /// Pose captured in Awake and restored by OnDisable and EnterGame.
    /// </summary>
    private Vector3 startPosition;
    private Quaternion startRatate;
    private Quaternion idletRatate;
    private Animator playerAni;
    /// <summary>
    /// Mouse position at the press, compared with the release position to detect a swipe.
    /// </summary>
    private Vector3 TouchBegin;
    /// <summary>
    /// Last action number sent to the Animator; touches reset it to 0. EnterSleep acts only when it
    /// is 5, and LionAniSet reads it to know which prop to stop.
    /// </summary>
    private int CurrentState = 0;
    private LivingRoomCameraController cameraCon;
    private RepeatStateMachine repeatSet;

    public bool IsTouchBody = false;


    /// <summary>
    /// Keeps the device screen awake, caches components, and fills only the prop fields that match
    /// CurrentPlayerType. The other prop fields stay null and are used only in branches for their
    /// own animal. cameraCon is looked up for every animal because Update uses it unconditionally.
    /// </summary>
    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;


        playerAni = gameObject.GetComponent<Animator>();
        repeatSet = gameObject.GetComponent<RepeatStateMachine>();
        if(repeatSet)
            repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;




        if (CurrentPlayerType == PlayerType.Dog)
        {
            moveBall = FindObjectOfType<MoveBallController>();
            moveBone = FindObjectOfType<MoveBone>();
            moveSmallBall = FindObjectOfType<MoveSmallBallControl>();
        }
        else if (CurrentPlayerType == PlayerType.Cat)
        {
            moveFishSet = FindObjectOfType<MoveFish>();
        }
        else if (CurrentPlayerType == PlayerType.Bear)
        {
            appleSet = FindObjectOfType<MoveApple>();
            movePlayerSet = FindObjectOfType<MovePlayer>();
            moveCameraSet = FindObjectOfType<MoveCamera>();
        }
        else if (CurrentPlayerType == PlayerType.Dalmation)
        {
            moveDalProps = FindObjectOfType<MoveDalmatianProps>();
        }
        else if (CurrentPlayerType == PlayerType.Lion)
        {
            Barbell = FindObjectOfType<MoveBarBell>();
            appleLion = FindObjectOfType<MoveAppleLion>();
        }
        cameraCon = FindObjectOfType<LivingRoomCameraController>();


        // Recorded here so OnDisable and EnterGame can restore the pose the animal had when the
        // scene loaded.
        startPosition = this.transform.position;
        startRatate = this.transform.rotation;
    }
    /// <summary>
    /// Stops the current animal's props and cancels pending timed show/hide calls. The held props
    /// are then hidden directly and the start pose is restored, so a later enable begins from a
    /// clean state.
    /// </summary>
    void OnDisable()
    {
        if (CurrentPlayerType == PlayerType.Dog)
        {
            moveBall.Stop();
            moveBone.Stop();
            moveSmallBall.Stop();
            if (IsInvoking("HideHandBone"))
                CancelInvoke("HideHandBone");
            HandBone.SetActive(false);
            if (IsInvoking("HideSmallBall"))
                CancelInvoke("HideSmallBall");
            SmallBall.SetActive(false);
        }
        else if (CurrentPlayerType == PlayerType.Cat)
        {
            moveFishSet.Stop();
            if (IsInvoking("ShowHandFish2"))
                CancelInvoke("ShowHandFish2");
            if (IsInvoking("HideHandFish"))
                CancelInvoke("HideHandFish");
            Fish.SetActive(false);

            if (IsInvoking("HideHandFish2"))
                CancelInvoke("HideHandFish2");
            Fish2.SetActive(false);
        }
        else if (CurrentPlayerType == PlayerType.Bear)
        {
            appleSet.Stop();
            movePlayerSet.Stop();
            moveCameraSet.StopMove();
        }
        else if (CurrentPlayerType == PlayerType.Dalmation)
        {
            moveDalProps.StopMove();
        }
        else if (CurrentPlayerType == PlayerType.Lion)
        {
            Barbell.StopMove();
            appleLion.StopMove();
        }

        this.transform.position = startPosition;
        this.transform.rotation = startRatate;
    }
    /// <summary>
    /// Each enable plays TouchActions[5] outside the Kitchen, so that array needs at least six
    /// clips.
    /// </summary>
    void OnEnable()
    {
        if (repeatSet)
            repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;
        if (CurrentScene != SceneType.Kitchen)
        {
            PlayAudio(TouchActions[5], true);
        }
    }
    /// <summary>
    /// Records the idle pose and the round-trip positions for the OutDoor Giraffe's drinking
    /// action, and the idle pose for the BathRoom Cat; other scenes capture it later in ResetPlayer
    /// or EnterGameEnd.
    /// </summary>
    void Start()
    {
        if (CurrentPlayerType == PlayerType.Giraffe && CurrentScene == SceneType.OutDoor)
        {
            idlePosition = this.transform.position;
            idletRatate = this.transform.rotation;


            playerOriginalPos = this.transform.position;
            CameraOriginalPos = CameraTrans.position;
        }

        if (CurrentScene == SceneType.BathRoom && CurrentPlayerType == PlayerType.Cat)
        {
            idlePosition = this.transform.position;
            idletRatate = this.transform.rotation;
        }
    }
    /// <summary>
    /// Press and release are handled separately: the press picks a body part, and the release
    /// decides on a swipe and gives camera control back.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && Camera.main)
        {
            TouchBegin = Input.mousePosition;

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitInfo;
            // The ray is limited to 1000 units and the "AniPlayer" layer, so only colliders on
            // that layer react to clicks.
            if (Physics.Raycast(ray, out hitInfo, 1000, (1 << LayerMask.NameToLayer("AniPlayer"))))
            {
                IsTouchBody = false;
                // The Bear ignores clicks while Anitype is 2 or 4 or a BigAction state is playing;
                // otherwise it gets a physics hit reaction instead of a touch animation.
                if (CurrentPlayerType == PlayerType.Bear)
                {
                    if ((Anitype == 4 || Anitype == 2))
                        return;
                    if (playerAni.GetCurrentAnimatorStateInfo(0).IsTag("BigAction"))
                        return;
									ClickReaction(ray, hitInfo);
                }
                else
                {
                    // The collider name selects touch types 1 to 4. "Body" only marks the touch,
                    // so a swipe is the only way it animates.
                    if (hitInfo.collider.name == "Head")
                    {
                        IsTouchBody = true;
                        ClickPartsAni(1);
                    }
                    else if (hitInfo.collider.name == "Belly")
                    {
                        IsTouchBody = true;
                        ClickPartsAni(2);
                    }
                    else if (hitInfo.collider.name == "LeftFeet")
                    {
                        IsTouchBody = true;
                        ClickPartsAni(3);
                    }
                    else if (hitInfo.collider.name == "RightFeet")
                    {
                        IsTouchBody = true;
                        ClickPartsAni(4);
                    }
                    else if (hitInfo.collider.name == "Body")
                    {
                        IsTouchBody = true;
                    }
                    if (IsTouchBody)
                    {
                        // Camera movement is turned off while a body part is held, so dragging
                        // across the animal does not also move the camera.
                        cameraCon.CanMove = false;
                    }
                }
            }
        }

        if (CurrentPlayerType != PlayerType.Bear && Input.GetMouseButtonUp(0))
        {
            if (IsTouchBody)
            {
                // Only horizontal travel counts. For example, a press at x=300 and a release at
                // x=200 gives -100, which is below -80, so swipe type 5 plays; a release at x=360
                // gives 60, so no swipe plays.
                float distance = Input.mousePosition.x - TouchBegin.x;
                if (distance < -80)
                    ClickPartsAni(5);
                else if (distance > 80)
                    ClickPartsAni(6);
                IsTouchBody = false;
            }
        }

        // Runs on every release, including for the Bear and for clicks that missed the animal.
        if (Input.GetMouseButtonUp(0))
        {
            cameraCon.CanMove = true;
        }
    }
    /// <summary>
    /// The name argument is the action number as text, and int.Parse throws if it is not numeric.
    /// The camera is sent back to its start position before the per-animal handler runs.
    /// </summary>
    public void ClickAniButton(string name)
    {
        if (cameraCon)
            cameraCon.MoveInitPostionIm();
        if (CurrentPlayerType == PlayerType.Dog)
        {
            DogAniSet(name);
        }
        else if (CurrentPlayerType == PlayerType.Cat)
        {
            CatAniSet(name);
        }
        else if (CurrentPlayerType == PlayerType.Bear)
        {
            BearAniSet(name);
        }
        else if (CurrentPlayerType == PlayerType.Poodle)
        {
            PoodleAniSet(name);
        }
        else if (CurrentPlayerType == PlayerType.Dalmation)
        {
            DalmatianAniSet(name);
        }
        else if (CurrentPlayerType == PlayerType.Lion)
        {
            LionAniSet(name);
        }
        else if (CurrentPlayerType == PlayerType.Giraffe)
        {
            GiraffeAniSet(name);
        }
        else if (CurrentPlayerType == PlayerType.Chihuahua || CurrentPlayerType == PlayerType.Basset)
        {
            OtherAniSet(name);
        }
        else if (CurrentPlayerType == PlayerType.Seal)
        {
            OtherAniSet(name);
            // The number is parsed again here, so the Seal is moved even when OtherAniSet returned
            // early during EnterGame; action 4 leaves its position unchanged.
            int type = int.Parse(name);
            if (type != 4)
            {
                if (other)
                    this.transform.position = other.position;
            }
        }
    }
    private void CatAniSet(string name)
    {
        int type = int.Parse(name);
        // All handlers share this guard: actions are ignored while the EnterGame animation plays.
        if (playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
            return;

        if (repeatSet)
            repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;


        // The fish prop keeps moving only when action 2 is chosen again.
        if (type != 2)
            moveFishSet.Stop();

        // A ShowHandFish2 still pending from an earlier action 1 is cancelled unless action 1 is
        // chosen again.
        if (IsInvoking("ShowHandFish2") && type != 1)
            CancelInvoke("ShowHandFish2");

        playerAni.SetInteger("ActionType", type);
        CurrentState = type;
        // The trigger fires only from outside a BigAction state; inside one, only the ActionType
        // integer changes.
        if (!playerAni.GetCurrentAnimatorStateInfo(0).IsTag("BigAction"))
            playerAni.SetTrigger("EnterAction");
        PlayAudio(BigActions[type - 1], true);

        // Fish movement starts only when action2 is not already the current state.
        if (type == 2 && moveFishSet)
            if (!playerAni.GetCurrentAnimatorStateInfo(0).IsName("action2"))
                moveFishSet.StartMove();
        // Fish2 appears 4 seconds later, but only if action1 is not already the current state.
        if (type == 1 && Fish2 && (!playerAni.GetCurrentAnimatorStateInfo(0).IsName("action1")))
            Invoke("ShowHandFish2", 4.0f);

        SetPlayerLevelValue();
    }
    /// <summary>
    /// All three dog props are stopped on every action, and then only the one for this type
    /// restarts: 1 starts the ball, 2 the bone and 4 the small ball. Any other type leaves all
    /// three stopped.
    /// </summary>
    private void DogAniSet(string name)
    {
        int type = int.Parse(name);
        if (playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
            return;
        if (repeatSet)
            repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;

        moveBall.Stop();
        moveBone.Stop();
        moveSmallBall.Stop();

        playerAni.SetInteger("ActionType", type);
        CurrentState = type;
        if (!playerAni.GetCurrentAnimatorStateInfo(0).IsTag("BigAction"))
            playerAni.SetTrigger("EnterAction");
        PlayAudio(BigActions[type - 1], true);
        if (type == 1 && moveBall)
            moveBall.StartMove();
        else if (type == 2 && moveBone)
            moveBone.StartMove();
        else if (type == 4 && moveSmallBall)
            moveSmallBall.StartMove();

        SetPlayerLevelValue();
    }
    private void BearAniSet(string name)
    {
        int type = int.Parse(name);
        if (playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
            return;

        if (repeatSet)
            repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;

        // Entering action 4 is special. It stops the apple or camera movement from action 2 or 1,
        // puts the bear back in its idle pose, starts player movement, sends the Animator to idle
        // and returns before the stat update. Repeating 4 or 2 does nothing.
        if (Anitype != 4 && type == 4)
        {
            if (Anitype == 2)
                appleSet.Stop();
            else if (Anitype == 1)
                moveCameraSet.StopMove();

            ResetPlayer();
            movePlayerSet.StartMove();
            PlayAudio(BigActions[type - 1], true);
            Anitype = type;
            playerAni.SetTrigger("EnterIdle");
            return;
        }
        else if (Anitype == 4 && type == 4)
        {
            return;
        }
        else if (Anitype == 2 && type == 2)
        {
            return;
        }

        // Leaving action 1 stops the camera movement that action 1 started.
        if (Anitype == 1 && type != 1)
            moveCameraSet.StopMove();
        playerAni.SetInteger("ActionType", type);
        CurrentState = type;
        if (!playerAni.GetCurrentAnimatorStateInfo(0).IsTag("BigAction"))
            playerAni.SetTrigger("EnterAction");


        // Leaving action 2 stops the apple, and leaving action 4 stops player movement.
        if (Anitype == 2 && type != 2)
            appleSet.Stop();
        if (Anitype == 4 && type != 4)
            movePlayerSet.Stop();

        if (type == 2)
        {
            // ResetPlayer may clear Anitype first, but the new value is written below either way.
            ResetPlayer();
            appleSet.StartMove();
        }
        else if (type == 1)
            moveCameraSet.StartMove();

        Anitype = type;
        PlayAudio(BigActions[type - 1], true);

        SetPlayerLevelValue();
    }
    /// <summary>
    /// Plays the action and calls ExitSleep so the eyes reopen even if the poodle was asleep.
    /// </summary>
    private void PoodleAniSet(string name)
    {
        int type = int.Parse(name);
        if (playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
            return;

        if (repeatSet)
            repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;

        playerAni.SetInteger("ActionType", type);
        CurrentState = type;
        if (!playerAni.GetCurrentAnimatorStateInfo(0).IsTag("BigAction"))
            playerAni.SetTrigger("EnterAction");
        ExitSleep();
        PlayAudio(BigActions[type - 1], true);

        SetPlayerLevelValue();
    }
    private void DalmatianAniSet(string name)
    {
        int type = int.Parse(name);
        if (playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
            return;

        if (repeatSet)
            repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;

        // The prop is stopped only when the action differs from its current MoveType, and
        // StartMove is then called with the new type on every action.
        if (moveDalProps && type != moveDalProps.MoveType)
            moveDalProps.StopMove();

        playerAni.SetInteger("ActionType", type);
        CurrentState = type;
        if (!playerAni.GetCurrentAnimatorStateInfo(0).IsTag("BigAction"))
            playerAni.SetTrigger("EnterAction");

        if (moveDalProps)
            moveDalProps.StartMove(type);

        PlayAudio(BigActions[type - 1], true);

        SetPlayerLevelValue();
    }
    private void LionAniSet(string name)
    {
        int type = int.Parse(name);
        if (playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
            return;

        if (repeatSet)
            repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;

        playerAni.SetInteger("ActionType", type);
        // The Lion's props are stopped only when a BigAction state is current. This check runs
        // before CurrentState is updated. For example, with CurrentState 4 and the barbell moving,
        // choosing 2 stops the barbell and then starts the apple.
        if (!playerAni.GetCurrentAnimatorStateInfo(0).IsTag("BigAction"))
            playerAni.SetTrigger("EnterAction");
        else
        {
            if (CurrentState == 4 && type != 4)
            {
                if (Barbell.IsMove)
                    Barbell.StopMove();
            }
            if (CurrentState == 2 && type != 2)
            {
                if (appleLion.IsMove)
                    appleLion.StopMove();
            }
        }
        CurrentState = type;
        if (type == 4 && !Barbell.IsMove)
            Barbell.StartMove();
        if (type == 2 && !appleLion.IsMove)
            appleLion.StartMove();

        // Passing false means a tap on the same action does not restart its clip while that clip
        // is still playing.
        PlayAudio(BigActions[type - 1], false);

        SetPlayerLevelValue();
    }
    private void GiraffeAniSet(string name)
    {
        int type = int.Parse(name);
        if (playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
            return;

        if (repeatSet)
            repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;

        // Action 4 is drinking. It locks the camera controller, sends the Animator to idle, tweens
        // the camera to the target over 2 seconds and parents the giraffe under playerWaterTrans
        // at zero local offset. The drinking animation itself starts from the tween's completion
        // callback.
        if (type == 4)
        {
            CameraTrans.GetComponentInChildren<LivingRoomCameraController>().SetCameraState(true);
            playerAni.SetTrigger("EnterIdle");
            CameraTrans.DOMove(CameraTargetTrans.position, 2.0f, false).SetAutoKill(true).OnComplete(GiraffeDrinkWaterAnim);
            this.transform.parent = playerWaterTrans;
            this.transform.localPosition = Vector3.zero;
            this.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            playerAni.SetInteger("ActionType", type);
            CurrentState = type;
            if (!playerAni.GetCurrentAnimatorStateInfo(0).IsTag("BigAction"))
                playerAni.SetTrigger("EnterAction");
            ExitSleep();
            PlayAudio(BigActions[type - 1], true);
        }
        SetPlayerLevelValue();
    }
    private void OtherAniSet(string name)
    {
        int type = int.Parse(name);
        if (playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
            return;

        if (repeatSet)
            repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;
        playerAni.SetInteger("ActionType", type);
        CurrentState = type;
        if (!playerAni.GetCurrentAnimatorStateInfo(0).IsTag("BigAction"))
            playerAni.SetTrigger("EnterAction");
        ExitSleep();
        PlayAudio(BigActions[type - 1], true);

        SetPlayerLevelValue();
    }
    /// <summary>
    /// Tween callback that plays action 4 the same way the other handlers do; BigActions[3] matches
    /// the action number minus one.
    /// </summary>
    void GiraffeDrinkWaterAnim()
    {
        playerAni.SetInteger("ActionType", 4);
        CurrentState = 4;
        if (!playerAni.GetCurrentAnimatorStateInfo(0).IsTag("BigAction"))
            playerAni.SetTrigger("EnterAction");
        ExitSleep();
        PlayAudio(BigActions[3], true);
    }
    /// <summary>
    /// Reverses the drinking setup and tweens the camera back over 2 seconds; EndOfMove then
    /// unlocks the camera controller.
    /// </summary>
    public void GiraffeEndDrinkWater()
    {
        Debug.Log("-------------GiraffeEndDrinkWater-----------");
        this.transform.parent = playerWaterTrans.parent;
        this.transform.position = playerOriginalPos;
        this.transform.eulerAngles = Vector3.zero;


        CameraTrans.DOMove(CameraOriginalPos, 2.0f, false).SetAutoKill(true).OnComplete(EndOfMove);
    }
    /// <summary>
    /// Immediate form of GiraffeEndDrinkWater without a tween. DOKill stops any camera tween still
    /// running so it cannot move the camera away from the restored position.
    /// </summary>
    public void ResetGiraffe()
    {
        this.transform.parent = playerWaterTrans.parent;
        this.transform.position = playerOriginalPos;
        this.transform.eulerAngles = Vector3.zero;
        CameraTrans.position = CameraOriginalPos;
        CameraTrans.DOKill();
    }
    void EndOfMove()
    {
        CameraTrans.GetComponentInChildren<LivingRoomCameraController>().SetCameraState(false);
    }

    /// <summary>
    /// Restores the start pose and triggers "EnterGame", whose state blocks action buttons and
    /// touch animations while it plays. The Lion's props are stopped here, since its handler only
    /// stops them during a BigAction.
    /// </summary>
    public void EnterGame()
    {
        PlayAudio(TouchActions[5], true);
        this.transform.position = startPosition;
        this.transform.rotation = startRatate;
        playerAni.SetTrigger("EnterGame");

        if (repeatSet)
            repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;

        if (CurrentPlayerType == PlayerType.Lion)
        {
            if (Barbell && Barbell.IsMove)
            {
                Barbell.StopMove();
            }
            if (appleLion && appleLion.IsMove)
            {
                appleLion.StopMove();
            }
        }
    }
    /// <summary>
    /// Records the pose at the end of the EnterGame animation as the idle pose that ResetPlayer
    /// returns to.
    /// </summary>
    public void EnterGameEnd()
    {
        idlePosition = this.transform.position;
        idletRatate = this.transform.rotation;
    }
    /// <summary>
    /// Brings the animal back to its idle pose with its eyes open and its held props hidden. For
    /// the Bear, Anitype is cleared only when the Animator is in an Idle-tagged state and the
    /// action is not 4.
    /// </summary>
    public void ResetPlayer()
    {
        if (CurrentPlayerType == PlayerType.Bear)
        {
            if (playerAni.GetCurrentAnimatorStateInfo(0).IsTag("Idle") && Anitype != 4)
                Anitype = 0;
        }
        if (CurrentScene == SceneType.Kitchen && idlePosition == Vector3.zero)
        {
            idlePosition = this.transform.position;
            idletRatate = this.transform.rotation;
        }
        if (CurrentScene == SceneType.Living && idlePosition == Vector3.zero)
        {
            idlePosition = this.transform.position;
            idletRatate = this.transform.rotation;
        }
        if (!EyesSet.enabled)
            EyesSet.enabled = true;
        // Opens the eyes: clears the closed-eye shape of this animal.
        ExitSleep();
        if (CurrentPlayerType == PlayerType.Dog)
        {
            if (HandBone.activeSelf)
                HandBone.SetActive(false);
            if (SmallBall.activeSelf)
                SmallBall.SetActive(false);
        }
        else if (CurrentPlayerType == PlayerType.Cat)
        {
            if (Fish.activeSelf)
                Fish.SetActive(false);
            if (Fish2.activeSelf)
                Fish2.SetActive(false);
        }
        this.transform.position = idlePosition;
        this.transform.rotation = idletRatate;
    }
    /// <summary>
    /// Works only while action 5 is current. It turns off the eye animation and sets to full weight
    /// the same shape that ExitSleep clears: index 0 for the Bear, 3 for the Poodle and 4 for the
    /// others.
    /// </summary>
    public void EnterSleep()
    {
        if (CurrentState != 5)
            return;
        EyesSet.enabled = false;
        if (CurrentPlayerType == PlayerType.Bear)
            BlendShapes.SetBlendShapeWeight(0, 100.0f);
        else if (CurrentPlayerType == PlayerType.Poodle)
            BlendShapes.SetBlendShapeWeight(3, 100.0f);
        else
            BlendShapes.SetBlendShapeWeight(4, 100.0f);
    }
    public void ExitSleep()
    {
        EyesSet.enabled = true;
        if (CurrentPlayerType == PlayerType.Bear)
            BlendShapes.SetBlendShapeWeight(0, 0.0f);
        else if (CurrentPlayerType == PlayerType.Poodle)
            BlendShapes.SetBlendShapeWeight(3, 0.0f);
        else
            BlendShapes.SetBlendShapeWeight(4, 0.0f);
    }
    /// <summary>
    /// Maps collider names to types 1 to 4 for the clip choice. "Body" or an unknown name leaves 0,
    /// so no clip plays, but the hit reaction and the idle trigger still run.
    /// </summary>
    void ClickReaction(Ray ray, RaycastHit hitinfo)
    {
        if (repeatSet)
            repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;

        int type = 0;
        if (hitinfo.collider.name == "Head")
        {
            type = 1;
        }
        else if (hitinfo.collider.name == "Belly")
        {
            type = 2;
        }
        else if (hitinfo.collider.name == "LeftFeet")
        {
            type = 3;
        }
        else if (hitinfo.collider.name == "RightFeet")
        {
            type = 4;
        }
        else if (hitinfo.collider.name == "Body")
        {
        }
        if (type <= 4 && type > 0)
            PlayAudio(TouchActions[type - 1], true);
        else if (type == 5 || type == 6)
            PlayAudio(TouchActions[4], true);

        // Applies the force along the ray at the exact hit point, so the reaction comes from where
        // the click landed.
        hitReaction.Hit(hitinfo.collider, ray.direction * hitForce, hitinfo.point);
        playerAni.SetTrigger("EnterIdle");

        SetPlayerLevelValue();
    }
    /// <summary>
    /// Returns the camera home, then refuses touches during BigAction or EnterGame, and for the
    /// Bear while any action is recorded. "EnterTouch" fires only from outside a PartsAni state, so
    /// chained touches just update TouchType.
    /// </summary>
    public void ClickPartsAni(int type)
    {
        cameraCon.MoveInitPostion();
        if (playerAni.GetCurrentAnimatorStateInfo(0).IsTag("BigAction") || playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
            return;
        if (CurrentPlayerType == PlayerType.Bear)
        {
            if (Anitype > 0)
                return;
        }

        playerAni.SetInteger("TouchType", type);

        if (repeatSet)
            repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;

        if (!playerAni.GetCurrentAnimatorStateInfo(0).IsTag("PartsAni"))
            playerAni.SetTrigger("EnterTouch");

        // Types 1 to 4 use their own clip, and swipe types 5 and 6 share TouchActions[4].
        if (type <= 4)
            PlayAudio(TouchActions[type - 1], true);
        else if (type == 5 || type == 6)
            PlayAudio(TouchActions[4], true);

        // Clearing the action means EnterSleep no longer applies after a touch.
        CurrentState = 0;

        if (CurrentPlayerType == PlayerType.Seal)
        {
            if (other)
                this.transform.position = other.position;
        }
        SetPlayerLevelValue();
    }
    /// <summary>
    /// Speech is allowed only when no clip is playing, UICognizeInfo is not speaking, and the
    /// Animator is in an Idle or Talk state. The Bear is also refused during actions 2 and 4.
    /// </summary>
    public bool IsCanSpeak()
    {
        if (AudioSet.isPlaying)
            return false;
        if (UICognizeInfo.instance && UICognizeInfo.Instance().IsCognizeSpeak())
            return false;
        if (playerAni.GetCurrentAnimatorStateInfo(0).IsTag("Idle") || playerAni.GetCurrentAnimatorStateInfo(0).IsTag("Talk"))
        {////必须是静止状态才能唤醒AI
            if (CurrentPlayerType == PlayerType.Bear)
            {
                if (Anitype == 2 || Anitype == 4)
                    return false;
            }
            return true;
        }
        else
            return false;
    }
    public void SetTalkState(bool IsTalk)//在ai说话中时播放
    {
        playerAni.SetBool("Speak", IsTalk);

        if (IsTalk && CurrentPlayerType == PlayerType.Seal)
        {
            if (other)
                this.transform.position = other.position;
        }
    }
    /// <summary>
    /// Sets the Animator's Listen flag; the Seal is snapped to other when listening starts.
    /// </summary>
    public void SetListenState(bool IsListen)
    {
        playerAni.SetBool("Listen", IsListen);
        if (IsListen && CurrentPlayerType == PlayerType.Seal)
        {
            if (other)
                this.transform.position = other.position;
        }
    }
    /// <summary>
    /// Shows the bone for 4 seconds. The hide is scheduled by method name, so renaming HideHandBone
    /// would silently break it.
    /// </summary>
    public void ShowHandBone()
    {
        HandBone.SetActive(true);
        Invoke("HideHandBone", 4.0f);
    }
    void HideHandBone()
    {
        HandBone.SetActive(false);
    }
    /// <summary>
    /// Shows the small ball for 3.5 seconds through the same Invoke-by-name scheme.
    /// </summary>
    public void ShowSmallBall()
    {
        SmallBall.SetActive(true);
        Invoke("HideSmallBall", 3.5f);
    }
    void HideSmallBall()
    {
        SmallBall.SetActive(false);
    }
    /// <summary>
    /// Shows the fish for 4 seconds through Invoke by name.
    /// </summary>
    public void ShowHandFish()
    {
        Fish.SetActive(true);
        Invoke("HideHandFish", 4.0f);
    }
    void HideHandFish()
    {
        Fish.SetActive(false);
    }
    /// <summary>
    /// Also scheduled by CatAniSet 4 seconds after action 1, and hides itself 3 seconds later.
    /// </summary>
    public void ShowHandFish2()
    {
        Fish2.SetActive(true);
        Invoke("HideHandFish2", 3.0f);
    }
    void HideHandFish2()
    {
        Fish2.SetActive(false);
    }
    /// <summary>
    /// Clears the Bear's recorded action so clicks, touches and speech are accepted again.
    /// </summary>
    public void ResetAnitype()
    {
        Anitype = 0;
    }
    /// <summary>
    /// With Repeat true, the clip always restarts. With false, playback is skipped only when that
    /// same clip is already playing, and a different clip still replaces it.
    /// </summary>
    void PlayAudio(AudioClip clip, bool Repeat = true)
    {
        if (!Repeat)
            if (AudioSet.isPlaying && AudioSet.clip == clip)
                return;
        AudioSet.clip = clip;
        AudioSet.Play();
    }
    /// <summary>
    /// Each call adds 5 intelligence in the living room or 5 happiness in the kitchen. Other rooms
    /// get nothing, and nothing happens when there is no manager instance.
    /// </summary>
    void SetPlayerLevelValue()
    {
        if (PLayerStateManager.instance)
        {
            if (PLayerStateManager.instance.GetCurrentRoom() == PLayerStateManager.Room.LivingRoom)
                PLayerStateManager.instance.ChangeValueIntelligence(5f, true);
            else if (PLayerStateManager.instance.GetCurrentRoom() == PLayerStateManager.Room.Kitchenroom)
                PLayerStateManager.instance.ChangeValueHappy(5f, true);
        }
    }
}
