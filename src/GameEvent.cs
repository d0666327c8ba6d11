/*
 * Holds the game's global event channels as static UnityEvent fields, each with its own small
 * subclass that fixes the argument types. Publishers call Invoke and subscribers call AddListener
 * directly on these shared fields. Because the fields live for the whole run, each subscriber has
 * to remove its listeners when it is destroyed, as GameCtrl and Grass do in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameEvent
{
    public static TankDiedEvent tankDiedEvent = new TankDiedEvent();
    public static GameOverEvent gameOverEvent = new GameOverEvent();
    public static LoadScenesEvent loadScenesEvent = new LoadScenesEvent();
    public static GamePlayingEvent gamePlayingEvent = new GamePlayingEvent();
    public static GamePassAllEvent gamePassAllEvent = new GamePassAllEvent();
    public static SkillProgressEvent skillProgressEvent = new SkillProgressEvent();
    /// <summary>
    /// Raised with the previous state first and the new state second; GameCtrl compares the pair to
    /// decide whether to pause or resume.
    /// </summary>
    public static OnGameStateChangedEvent onGameStateChangedEvent = new OnGameStateChangedEvent();
    public static GameRestarEvent gameRestarEvent = new GameRestarEvent();
    public static TaskInfoChanged onTaskInfoChanged = new TaskInfoChanged();
    public static OnTankUpgradeEvent onTankUpgradeEvent = new OnTankUpgradeEvent();
    public static MoveEvent moveEvent = new MoveEvent();
    /// <summary>
    /// GrassGroup raises it with true when a tank enters a grass trigger and false when the tank
    /// leaves.
    /// </summary>
    public static EnterGrassEvent enterGrassEvent = new EnterGrassEvent();  //进入草丛消失事件
    /// <summary>
    /// Carries the tutorial step that GameCtrl.OnGuidance sets up.
    /// </summary>
    public static GuidanceEvent  guidanceEvent = new GuidanceEvent();    //新手引导事件
    #region 事件类
    /// <summary>
    /// tank死亡事件
    /// </summary>
    public class TankDiedEvent : UnityEvent<Tank> { }
    /// <summary>
    /// 游戏开始
    /// </summary>
    public class GamePlayingEvent : UnityEvent { }
    /// <summary>
    /// 游戏结束事件
    /// </summary>
    public class GameOverEvent : UnityEvent<bool> { }
    /// <summary>
    /// 游戏结束胜利事件
    /// </summary>
    public class GamePassAllEvent : UnityEvent { }
    /// <summary>
    /// 加载场景事件
    /// </summary>
    public class LoadScenesEvent : UnityEvent<int> { }
    /// <summary>
    /// 技能条进度改变事件
    /// </summary>
    public class SkillProgressEvent : UnityEvent<int, int> { } //技能条进度
                                                               /// <summary>
                                                               /// 游戏状态改变事件
                                                               /// </summary>
    public class OnGameStateChangedEvent : UnityEvent<GameState, GameState> { }

    /// <summary>
    /// 游戏重新开始事件
    /// </summary>
    public class GameRestarEvent : UnityEvent { }

    /// <summary>
    /// 任务目标发生改变事件
    /// </summary>
    public class TaskInfoChanged : UnityEvent<TaskInfoCurrent> { }

    /// <summary>
    /// 移动事件
    /// </summary>
    public class MoveEvent : UnityEvent<Vector2> { }

    /// <summary>
    /// 坦克升级事件
    /// </summary>
    public class OnTankUpgradeEvent : UnityEvent<int> { }

    /// <summary>
    /// 进入草丛事件
    /// </summary>
    public class EnterGrassEvent : UnityEvent<Tank,bool>
    {
    }
    /// <summary>
    /// 新手引导事件
    /// </summary>
    public class GuidanceEvent:UnityEvent<GuidanceState>
    {
    }
    #endregion
  }
