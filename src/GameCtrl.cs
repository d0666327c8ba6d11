/*
 * Drives one level of the tank game. On Awake it builds the player tank from the chosen skin
 * model, wires up breakable walls and initialises the tank and score managers. On Start it
 * subscribes to the static GameEvent channels and fires the playing event, which resets the camera
 * and the level timer. While the state is Playing, Update adds to gameTime; pause and resume
 * switch every behaviour tree, AI path and the player's joystick and fire button off or on.
 * Tutorial steps arrive through the guidance event, and the game-over event turns elapsed time
 * into stars and rewards before showing the result page.
 */
using BehaviorDesigner.Runtime;
using Easy2dPanel;
using JALLATIX;
using HW.UI;
using Pathfinding;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

public class GameCtrl : MonoBehaviour
{
    #region 私有变量
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened GameCtrl.
    /// </summary>
    public static GameCtrl Instance;
    /// <summary>
    /// Camera offset from the player tank, 10 up and 2.5 back; paired with the 70 degree pitch set
    /// in Start, it makes the camera look down on the tank.
    /// </summary>
    private Vector3 disPos = new Vector3(0, 10, -2.5f);
   [HideInInspector]
    public GameObject player;
    private MoveController moveController;
    private FireController fireController;
    private GameObject wayFind;
    public static DateTime clickTouchOrJoysticTime;
    /// <summary>
    /// Static, so it survives scene reloads; OnGameRestart creates it once and afterwards only
    /// resets it to 0, and Update advances it only while Playing.
    /// </summary>
    public static ReactiveProperty<float> gameTime;
    /// <summary>
    /// 游戏结束后的结算数据
    /// </summary>
    public GamePassResult gamePassResult = null;

    #region 私有属性
    /// <summary>
    /// 游戏开始时，所有的行为树
    /// </summary>
    private BehaviorTree[] BehaviorTrees
    {
        get
        {
            // Queried fresh on every access, so Pause and Continue also see objects spawned after
            // the level started; FindObjectsOfType returns only active objects.
            return FindObjectsOfType<BehaviorTree>();
        }
    }

    /// <summary>
    /// 游戏开始时，所有的ai路径导航系统
    /// </summary>
    private AIPath[] AiPaths
    {
        get
        {
            return FindObjectsOfType<AIPath>();
        }
    }

    #endregion
    #endregion



    #region unity回调
    private void Awake()
    {
        // Reads GameManager.Instance before any other setup; the logged text insists that this
        // access must stay.
        if (GameManager.Instance != null)
        {
            Debug.Log("保证进入游戏时，gamemanager已经初始化，这个代码不能删除！！！");
        }
        Instance = this;
        PlayerInit();
        BrokenWallInit();
        TankMgr.Instance.Init();
        ScoreMgr.Instance.Init();
        this.gameObject.AddComponent<TankUIView>();

    }

    private void Start()
    {
        Debug.Log("当前选用的皮肤是：" + PlayerMgr.GetCurrentSkinId());
        GameManager.Instance.SetCurrentLevel(SceneMgr.Instance.CurrentScenes);
        Camera.main.transform.rotation = Quaternion.Euler(new Vector3(70, 0, 0));
        GameEvent.gameOverEvent.AddListener(OnGameover);
        GameEvent.onGameStateChangedEvent.AddListener(OnGameStateChanged);
        GameEvent.gameRestarEvent.AddListener(OnGameRestart);
        GameEvent.moveEvent.AddListener(UpdateCameraPos);
        GameEvent.gamePlayingEvent.AddListener(OnGamePlaying);
        GameEvent.guidanceEvent.AddListener(OnGuidance);
        // Invoking the playing event runs OnGameRestart, which creates gameTime before the first
        // Update reads it.
        GameEvent.gamePlayingEvent.Invoke();
        TTUIPage.ShowPage<GamePanel>();

        #region 新手引导
        if (GameManager.isGuidance.Value)    //新手引导
        {
            TTUIPage.ShowPage<GuidancePanel>();
            GameManager.SetGuidanceState(GuidanceState.move);
        }
        #endregion
        // Sent last, after GamePanel and any GuidancePanel have been shown.
        GameEvent.onTaskInfoChanged.Invoke(GameManager.Instance.taskInfoCurrent);
    }

    private void Update()
    {
        if (GameManager.Instance.gameState == GameState.Playing)
        {
            // Time spent in any other state, such as Pause, does not count toward the star rating.
            gameTime.Value += Time.deltaTime;
        }
    }
    #endregion

    private void BrokenWallInit()
    {
        // Only direct children of the object tagged brokenWallBar get a BrokenWall, and
        // grandchildren are not visited; if no object has the tag, the lookup returns null and
        // reading its transform throws.
        GameObject brokenWallBar = GameObject.FindGameObjectWithTag("brokenWallBar");
        foreach (Transform item in brokenWallBar.transform)
        {
            item.gameObject.AddComponent<BrokenWall>();
        }
    }

    #region 游戏行为
    private void OnGameRestart()
    {
        UpdateCameraPos(Vector2.zero);
        // The first restart creates the property; later ones only reset Value, so existing
        // subscribers stay attached.
        if (gameTime == null)
        {
            gameTime = new ReactiveProperty<float>(0);
        }
        else
        {
            gameTime.Value = 0;
        }

    }
    /// <summary>
    /// 更新摄像机位置
    /// </summary>
    private void UpdateCameraPos(Vector2 v2)
    {
        if (GameManager.Instance.PlayerTank != null)
        {
            // The Vector2 argument is ignored. A tank at (5,0,3) puts the camera at (5,10,0.5).
            Camera.main.transform.position = GameManager.Instance.PlayerTank.transform.position + disPos;
        }
    }

    /// <summary>
    /// 初始化坦克玩家
    /// </summary>
    private void PlayerInit()
    {
        GameObject go = GameObject.FindGameObjectWithTag("Player");
        // Spawns the skin's model at the position and rotation of the placeholder tagged Player,
        // and the placeholder is then destroyed.
        player = GameObject.Instantiate(Resources.Load<GameObject>(TankSkinAndModleMgr.Instance.GetPlayerModlePath()), go.transform.position, go.transform.rotation);
        if (player.GetComponent<BehaviorTree>() != null)
        {
            // Removed at once so that the player instance carries no behaviour tree.
            DestroyImmediate(player.GetComponent<BehaviorTree>());
        }
        player.tag = "Player";
        // DestroyImmediate keeps the placeholder out of any later tag lookup in this frame, which
        // leaves the new instance as the only Player.
        DestroyImmediate(go);
        // The skill index is the skin id integer-divided by 1000; skin 2003 gives skill 2.
        PlayerMgr.Instance.SetCurrentSkill(SKillMgr.GetSkill(PlayerMgr.GetCurrentSkinId() / 1000));
        moveController = player.AddComponent<MoveController>();

        fireController = player.AddComponent<FireController>();

        TankSkinAndModleMgr.SetTankSkin(player, PlayerMgr.GetCurrentSkinId());
        // The level starts with a full skill energy bar.
        PlayerMgr.Instance.skillEnergyValue.Value = PlayerMgr.Instance.totalSkillEnergyValue;
    }

    private void OnGameover(bool isWin)
    {
        if (isWin)
        {
            gamePassResult = new GamePassResult();
            CardData cardData = DataMgr.Instance.GetCardData(GameManager.Instance.currentLevel);
            gamePassResult.cardId = int.Parse(cardData.cardId);
            // Random.Range on ints excludes its max, so the +1 makes the card count inclusive: min
            // 1 and max 3 give 1 to 3.
            gamePassResult.cardNum = UnityEngine.Random.Range(int.Parse(cardData.min), int.Parse(cardData.max) + 1);
            gamePassResult.coinCount = 10;
            gamePassResult.killNum = GameManager.Instance.PlayerTank.killNum;
            // The cast truncates to whole seconds; 75.9 becomes 75.
            gamePassResult.time = (int)gameTime.Value;
            TaskInfo taskInfo = GameManager.Instance.taskInfo;
            // Thresholds are checked best first. With star3 at 60 and star2 at 90, a time of 75
            // earns 2 stars and a time of 91 earns 1.
            if (gamePassResult.time <= taskInfo.star3)
            {
                gamePassResult.starNum = 3;
            }
            else if (gamePassResult.time <= taskInfo.star2)
            {
                gamePassResult.starNum = 2;
            }
            else
            {
                gamePassResult.starNum = 1;
            }

            // Rewards are written to the player's data before the success page is shown.
            PlayerMgr.coinCount.Value += gamePassResult.coinCount;
            PlayerMgr.SetLevelStar(GameManager.Instance.currentLevel, gamePassResult.starNum);
            PlayerMgr.Instance.SetCard(gamePassResult.cardId, gamePassResult.cardNum);

            TTUIPage.ShowPage<GameOverSuccessPanel>();
        }
        else
        {
          TTUIPage.ShowPage<GameOverFailPanel>();
        }
    }

    private void OnGameStateChanged(GameState lastGameState, GameState currentGameState)
    {
        // Only Playing to Pause and Pause to Playing do anything; every other transition is
        // ignored.
        if (lastGameState == GameState.Playing &&
            currentGameState == GameState.Pause)
        {
            Pause();
        }
        else if (lastGameState == GameState.Pause &&
                currentGameState == GameState.Playing)
        {
            Continue();
        }
    }

    /// <summary>
    /// 暂停游戏
    /// </summary>
    private void Pause()
    {
        foreach (var bt in BehaviorTrees)
        {
            bt.enabled = false;
        }
        foreach (var path in AiPaths)
        {
            path.canMove = false;
        }
        if (fireController != null)
        {
            fireController.fireEasyButton.enable = false;
        }
        if (moveController != null)
        {
            moveController.moveEasyJoystick.enable = false;
        }
    }

    /// <summary>
    /// 继续
    /// </summary>
    private void Continue()
    {
        foreach (var bt in BehaviorTrees)
        {
            bt.enabled = true;
        }
        foreach (var path in AiPaths)
        {
            path.canMove = true;
        }
        if (fireController != null)
        {
            fireController.fireEasyButton.enable = true;
        }
        if (moveController != null)
        {
            moveController.moveEasyJoystick.enable = true;
        }
    }

    private void OnGuidance(GuidanceState guidanceState)
    {
        switch (guidanceState)
        {
            case GuidanceState.move:
                // Every active AI is switched off and hidden, so the player drives alone to the
                // marker.
                BehaviorTree[] bTree = FindObjectsOfType<BehaviorTree>();
                foreach (BehaviorTree bt in bTree)
                {
                    bt.enabled = false;
                    bt.gameObject.SetActive(false);
                }
                GameObject traget = GameObject.Instantiate(Resources.Load<GameObject>("Game/guidanceTraget"));
                traget.transform.position = ConstValue.moveTragetPos;
                // The way-find object is parented to the player tank, and its AIPath is aimed at
                // the marker's child named circle.
                wayFind = GameObject.Instantiate(Resources.Load<GameObject>("Game/guidanceWayFind"), GameManager.Instance.PlayerTank.transform);
                wayFind.transform.localPosition = Vector3.zero;
                wayFind.GetComponent<AIPath>().target = traget.transform.Find("circle").transform;
                break;
            case GuidanceState.enterGrass:
                break;
            case GuidanceState.moveToAi:

                break;
            case GuidanceState.killAi:
                // Reactivates the tank whose data id matches, gives it 10 hp and places it at
                // ConstValue.aiPos; the skill step below does the same with 15 hp.
                foreach (var item in TankMgr.Instance.tankDic)
                {
                    if (item.Value.id == "2001")
                    {
                        item.Key.SetActive(true);
                        item.Value.fullHp = 10;
                        item.Value.hp.Value = 10;
                        item.Key.transform.position = ConstValue.aiPos;
                    }
                }
                break;
            case GuidanceState.killAiInSkill:
                foreach (var item in TankMgr.Instance.tankDic)
                {
                    if (item.Value.id == "1002")
                    {
                        item.Key.SetActive(true);
                        item.Value.fullHp = 15;
                        item.Value.hp.Value = 15;
                        item.Key.transform.position = ConstValue.aiSkillPos;
                    }
                }
                break;
            case GuidanceState.finish:
                // Clearing the flag ends the tutorial; Start opens GuidancePanel only while the
                // flag is true.
                GameManager.isGuidance.Value = false;
                break;
        }
    }

    public static void RefleshAPath()
    {
        // Rescans the graphs of every AstarPath in the scene and logs the count and each name at
        // error level.
        var aPaths = GameObject.FindObjectsOfType<AstarPath>();
        Debug.LogError("astarPathsNum:"+aPaths.Length );
        foreach (var item in aPaths)
        {
            item.Scan();
            Debug.LogError("astar:"+item.name);
        }
    }

    #endregion

    private void OnGamePlaying()
    {
        // Start and restart share one path, so both reset the camera and the timer the same way.
        OnGameRestart();
    }

    private void OnDestroy()
    {
        // The GameEvent fields are static and outlive this object, so the handlers must be removed
        // or they would still run on a destroyed controller.
        GameEvent.gameOverEvent.RemoveListener(OnGameover);
        GameEvent.onGameStateChangedEvent.RemoveListener(OnGameStateChanged);
        GameEvent.moveEvent.RemoveListener(UpdateCameraPos);
        GameEvent.gameRestarEvent.RemoveListener(OnGameRestart);
        GameEvent.gamePlayingEvent.RemoveListener(OnGamePlaying);
        GameEvent.guidanceEvent.RemoveListener(OnGuidance);
    }
}
