/*
 * Keeps the game-wide state that lives across scenes: persisted player settings, the current and
 * highest passed level, the level's task goal, the guidance state and the UI/Playing state. Awake
 * loads the settings and initialises the other managers. It then hooks game events: playing clears
 * the task tracker and switches to Playing, while game over or passing all levels switches back to
 * UI. A won game over also raises and saves the highest passed level. SetCurrentLevel must run
 * before a level is played, so that taskInfo holds that level's parsed TaskInfoData row.
 */
using System.Collections.Generic;

using UnityEngine;

using HW.UI;

using UniRx;

using System;

using System.Globalization;

//------------------------------游戏主控制器
/// <summary>
/// 管理器
/// </summary>
public class GameManager : MonoSingleton<GameManager>
{
    //-----------游戏状态相关

    private GameState _gameState;

    public GameState gameState
    {
        get
        {
            return _gameState;
        }
    }

    public static bool isShowUpgrade = false;               //判断是否显示升级界面

    public static bool isInPlayScenes = false;               //判断是否进入开始游戏界面

    private int _currentLevel = 0; 

    public int currentLevel
    {
        get
        {
            // Before any level has been set, the stored 0 reads as level 1.
            return (_currentLevel == 0 ? 1 : _currentLevel);
        }
    }

    /// <summary>
    /// The last level: SceneMgr.LoadGameingScenes loads none above it.
    /// </summary>
    public int totalLevel { get { return 16; } }
    //玩家最高通过等级
    private int _maxPasstLevel = 0;

    public int maxPasstLevel { get { return _maxPasstLevel; } }

    public ReactiveProperty<int> qualityIndex;

    public ReactiveProperty<OperateMode> operateMode;

    public ReactiveProperty<bool> isExistShadow;

    public ReactiveProperty<bool> isSoundBk;

    public ReactiveProperty<bool> isSound;

    private TaskInfo _taskInfoFinish;

    public static ReactiveProperty<bool> isGuidance;

    public static GuidanceState currentGuidanceState { get; private set; }

    public TaskInfo taskInfo { get { return _taskInfoFinish; } }

    public TaskInfoCurrent taskInfoCurrent;                      //任务目标追踪器

    public static ReactiveProperty<Language> currentLanguage;    //现在游戏语言

    public Tank PlayerTank
    {
        get
        {
            // Found by the "Player" tag once and then cached. A destroyed tank compares equal to
            // null in Unity, so a replacement is looked up again.
            if (playerTank == null)
            {
                playerTank = GameObject.FindGameObjectWithTag("Player").GetComponent<Tank>();
            }
            return playerTank;
        }
    }

    private Tank playerTank;
    /// <summary>
    /// 游戏初始化
    /// </summary>
    void Awake()
    {
        // Settings are loaded before the other managers are initialised and before any listener is
        // added.
        GameSettingInit();

        PlayerMgr.Instance.Init();

        MonoCtr.Instance.Init();

        TankSkinAndModleMgr.Instance.Init();
        GameEvent.gameOverEvent.AddListener(delegate(bool isWin) { SetGameState(GameState.UI); });
        // Entering play resets the task tracker and records that a play scene has been entered.
        GameEvent.gamePlayingEvent.AddListener(delegate() { SetGameState(GameState.Playing);ClearTaskInfo();isInPlayScenes = true; });
        GameEvent.gamePassAllEvent.AddListener(delegate() { SetGameState(GameState.UI); });

        GameEvent.gameRestarEvent.AddListener(delegate() { ClearTaskInfo(); });
        GameEvent.gamePlayingEvent.AddListener(ClearTaskInfo);
        GameEvent.gameOverEvent.AddListener(OnGameOver);
    }

    /// <summary>
    /// 游戏设置初始化
    /// </summary>
    void GameSettingInit()
    {
        isShowUpgrade = false;

        Application.targetFrameRate = 60;

        // Added before the subscriptions below. ReactiveProperty.Subscribe runs each handler at
        // once with the loaded value, and the isSoundBk handler calls AudioController.Instance at
        // that moment.
        this.gameObject.AddComponent<AudioController>();

        // Each setting is read with LoadES2 under its key and saved back under the same key on
        // every change. The immediate first call of each handler also applies the loaded value at
        // startup.
        currentLanguage = new ReactiveProperty<Language>(TjTools.Instance.LoadES2<Language>("currentLanguageKey", Language.Chinese));
        currentLanguage.Subscribe(x => { ES2.Save<Language>(x, "currentLanguageKey"); Debug.Log("语言设置：" + x); });

        qualityIndex = new ReactiveProperty<int>(TjTools.Instance.LoadES2<int>("qualityIndexKey", 0));
        // For example, a stored quality index of 2 is passed to QualitySettings.SetQualityLevel as
        // soon as this subscription is made.
        qualityIndex.Subscribe(x => { QualitySettings.SetQualityLevel(x,true);ES2.Save<int>(x, "qualityIndexKey"); Debug.Log("质量设置："+x); });

        isExistShadow = new ReactiveProperty<bool>(TjTools.Instance.LoadES2<bool>("isExistShadowKey", true));
        // true turns on all shadows, and false disables them.
        isExistShadow.Subscribe(x => { ES2.Save<bool>(x, "isExistShadowKey"); if (x) { QualitySettings.shadows = ShadowQuality.All; } else { QualitySettings.shadows = ShadowQuality.Disable; } Debug.Log("阴影设置：" + x); });

        operateMode = new ReactiveProperty<OperateMode>(TjTools.Instance.LoadES2<OperateMode>("operateModeKey", OperateMode.right));
        operateMode.Subscribe(x => { ES2.Save<OperateMode>(x, "operateModeKey"); Debug.Log("操作设置" + x); });

        isSoundBk = new ReactiveProperty<bool>(TjTools.Instance.LoadES2<bool>("isSoundBkKey", true));
        isSoundBk.Subscribe(x =>
        {
            ES2.Save<bool>(x, "isSoundBkKey"); Debug.Log("音乐设置" + x);
            if (x)
            {
                AudioController.Instance.BGMPlay(AudioName.BackgroundMusic, 1);
            }
            else
            {
                AudioController.Instance.BGMPause();
            }
        });

        isSound = new ReactiveProperty<bool>(TjTools.Instance.LoadES2<bool>("isSoundKey", true));
        isSound.Subscribe(x => { ES2.Save<bool>(x, "isSoundKey"); Debug.Log("音效设置" + x); });

        isGuidance = new ReactiveProperty<bool>(TjTools.Instance.LoadES2<bool>("isGuidanceKey", true));
        isGuidance.Subscribe(x => { ES2.Save<bool>(x, "isGuidanceKey");});

        // Not reactive; it changes only through SetMaxPassLevel, which writes the same key.
        _maxPasstLevel = TjTools.Instance.LoadES2<int>("maxPasstLevelKey", 0);
    }


    /// <summary>
    /// 忘管理器添加携程工具
    /// </summary>
    /// <param name="routine"></param>
    /// <returns></returns>
    public Coroutine StartCortine(System.Collections.IEnumerator routine)
    {
        // Lets code that is not a MonoBehaviour run a coroutine on this object. The coroutine
        // stops when this object is destroyed or deactivated.
        return StartCoroutine(routine);
    }


    public void SetGameState(GameState gameState)
    {
        if (_gameState != gameState)
        {
            // The event fires before the field changes, so handlers receive the old and new states
            // as arguments while gameState still returns the old one. Setting the same state again
            // raises nothing.
            GameEvent.onGameStateChangedEvent.Invoke(_gameState, gameState);
            _gameState = gameState;
        }
    }

    /// <summary>
    /// 设置关卡
    /// </summary>
    /// <param name="level"></param>
    public void SetCurrentLevel(int level) {
        _currentLevel = level;
        // The task goal is rebuilt for the new level right away.
        SetTaskInfo(level);
    }

    /// <summary>
    /// 设置关卡任务
    /// </summary>
    /// <param name="level"></param>
    public void SetTaskInfo(int level)
    {
        TaskInfoData _taskInfoData = DataMgr.Instance.GetTaskInfo(level);
        _taskInfoFinish = new TaskInfo();
        _taskInfoFinish.id = int.Parse(_taskInfoData.id);
        _taskInfoFinish.taskType = (TaskType)(int.Parse(_taskInfoData.taskType));
        _taskInfoFinish.killNum = int.Parse(_taskInfoData.killNum);
        // InvariantCulture makes "1.5" parse the same way on devices whose locale uses a comma as
        // the decimal separator.
        _taskInfoFinish.time = float.Parse(_taskInfoData.time, CultureInfo.InvariantCulture);
        // Target and boss ids are stored as '|'-separated text, so "12|15" gives ["12", "15"]. An
        // empty string gives a list with one empty entry.
        var idArray = _taskInfoData.tragetId.Split('|');
        _taskInfoFinish.tragetId = new List<string>();
        foreach (var item in idArray)
            _taskInfoFinish.tragetId.Add(item);
        var idArray2 = _taskInfoData.bossId.Split('|');
        _taskInfoFinish.bossId = new List<string>();
        foreach (var item in idArray2)
            _taskInfoFinish.bossId.Add(item);
        _taskInfoFinish.star1 = float.Parse(_taskInfoData.star1, CultureInfo.InvariantCulture);
        // star1 is parsed as a float, but star2 and star3 as int, so those two columns must hold
        // whole numbers.
        _taskInfoFinish.star2 = int.Parse(_taskInfoData.star2);
        _taskInfoFinish.star3 = int.Parse(_taskInfoData.star3);
        Debug.Log(_taskInfoFinish);
    }

    /// <summary>
    /// 游戏进入游玩清空任务表
    /// </summary>
    void ClearTaskInfo()
    {
        // A fresh tracker is passed to onTaskInfoChanged listeners so they drop the previous run's
        // progress.
        taskInfoCurrent = new TaskInfoCurrent();
        GameEvent.onTaskInfoChanged.Invoke(taskInfoCurrent);

    }

    /// <summary>
    /// 游戏结束，如果成功通关，保存下最大关卡
    /// </summary>
    /// <param name="isWin"></param>
    void OnGameOver(bool isWin)
    {
        if (isWin)
        {
            Debug.LogError(maxPasstLevel + "   " + currentLevel);
            // Only a higher level is saved. With 3 stored, winning level 2 changes nothing, and
            // winning level 4 stores 4.
            if (maxPasstLevel < currentLevel)
            {
                SetMaxPassLevel(currentLevel);
            }
        }
    }
    #region  游戏语言相关
    public static string GetCurrentLanguageText(string id)
    {
        string _text = string.Empty;
        LanguageData _dataText = DataMgr.Instance.GetLanguageInfo(id);
        // An unknown id yields an empty string without logging anything.
        if (_dataText == null)
            return _text;
        switch (currentLanguage.Value)
        {
            case Language.Chinese:
                _text = _dataText.chinese;
                break;
            case Language.English:
                _text = _dataText.english;
                break;
            case Language.tradeChinese:
                _text = _dataText.tradeChinese;
                break;
            default:
                // _text stays empty in this case.
                Debug.LogError(id + "  没有语言没有配");
                break;
        }
        // Table text holds a backslash followed by n as two separate characters; this turns each
        // such pair into a real line break.
        _text = _text.Replace("\\n", "\n");
        return _text;
    }
    #endregion
    /// <summary>
    /// 保存最大关卡
    /// </summary>
    /// <param name="level"></param>
    public void SetMaxPassLevel(int level)
    {
        _maxPasstLevel = level;
        // Saved under the key that GameSettingInit reads, so the value survives restarts.
        ES2.Save<int>(maxPasstLevel, "maxPasstLevelKey");
    }

    /// <summary>
    /// 设置游戏新手教学状态
    /// </summary>
    /// <param name="guidanceState"></param>
    public static void SetGuidanceState(GuidanceState guidanceState)
    {
        currentGuidanceState = guidanceState;
        GameEvent.guidanceEvent.Invoke(guidanceState);
    }


    void OnDestroy()
    {
        // Only the method-group listeners can be removed by reference here.
        GameEvent.gamePlayingEvent.RemoveListener(ClearTaskInfo);
        GameEvent.gameOverEvent.RemoveListener(OnGameOver);
    }

    #region 提示Tip
    public static void ShowTip(string str)
    {
        // While a tip panel is visible, further tips are dropped rather than queued.
        if (TTUIPage.GetPage<TipPanel>() != null && TTUIPage.GetPage<TipPanel>().gameObject.activeInHierarchy)
        {
            return;
        }
        TTUIPage.ShowPage<TipPanel>(str);
    }
    #endregion
}
