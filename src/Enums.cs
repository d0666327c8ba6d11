/// <summary>
/// 游戏状态. The first member is the state before any level (default(GameState)): it must not be
/// Playing, or the first level's gamePlayingEvent would set no change and raise no event.
/// </summary>
public enum GameState
{
    UI,
    Playing,
    Pause
}

/// <summary>
/// 场景名: each name is a scene name.
/// </summary>
public enum ScenesName
{
    mainMenue,
    loading
}

/// <summary>
/// 操作模式 (which hand moves).
/// </summary>
public enum OperateMode
{
    left,
    right
}

/// <summary>
/// 游戏语言: values run 0..n-1, one language button each.
/// </summary>
public enum Language
{
    Chinese,
    English,
    tradeChinese
}

/// <summary>
/// 关卡任务类型: the numbers of the task table's taskType column.
/// </summary>
public enum TaskType
{
    killBoss = 1,
    killGroup = 2,
    killNum = 3,
    limitTime = 4
}

/// <summary>
/// 坦克阵营.
/// </summary>
public enum TankType
{
    player,
    ai,
    boss
}

/// <summary>
/// 技能.
/// </summary>
public enum SkillType
{
    None,
    SanShe,
    PointShooting
}

/// <summary>
/// 子弹类型: the numbers of the skin table's bulletType column.
/// </summary>
public enum BulletType
{
    /// <summary>单发</summary>
    duandan = 1,
    /// <summary>连发: shootBulletNumOnce bullets a shot</summary>
    lianfa = 2
}

/// <summary>
/// 对象池物体: each name is a prefab under Resources/Pool.
/// </summary>
public enum PoolObjName
{
    bulletPaodan,
    bulletshexian,
    fx_tank1_paota_fire,
    fx_tank2_paota_fire,
    tank_die,
    guidanceCirclePool
}

/// <summary>
/// 对象池名: the SpawnPool's name.
/// </summary>
public enum PoolNameEnum
{
    Game
}

/// <summary>
/// EasyTouch button names (also tags).
/// </summary>
public enum EasyButtonName
{
    fire
}

/// <summary>
/// EasyTouch joystick names (also tags).
/// </summary>
public enum EasyJoysticName
{
    move
}

/// <summary>
/// 音频: each name is a clip under Resources/Audio.
/// </summary>
public enum AudioName
{
    BackgroundMusic,
    ButtonClick
}

/// <summary>
/// 皮肤颜色: each value is a skin id's last two digits.
/// </summary>
public enum TankSKinColor
{
    red = 1,
    orange = 2,
    yellow = 3,
    green = 4,
    blue = 5,
    indigo = 6,
    purple = 7,
    pink = 8
}
