using System;
using UnityEngine;

/// <summary>
/// 游戏数据表 (Resources/GameData): one array of rows per table; every cell is a string.
/// </summary>
public class TankLevelGameData : ScriptableObject
{
    public AiProperty[] _AiProperties;
    public SkinProperty[] _skinProperty;
    public SanSheSkill[] _sanSheSkill;
    public PointShootingSkill[] _PointShootingSkill;
    public TaskInfoData[] _TaskInfo;
    public LanguageData[] _LanguageData;
    public TankModleData[] _TankModleData;
    public TankUpgradeData[] _Tank1UpgradeData;
    public TankUpgradeData[] _Tank2UpgradeData;
    public TankUpgradeData[] _Tank3UpgradeData;
    public TankSkinData[] _TankSkinData;
    public CardData[] _CardData;
}

/// <summary>
/// AI 坦克属性.
/// </summary>
[Serializable]
public class AiProperty
{
    public string id;
    public string fullHp;
    public string attack;
    public string zhunjiSpeed;
    public string xunluoSpeed;
    public string attackSpeed;
    public string bulletSpeed;
    public string bulletRange;
    public string attackRange;
    public string viewRange;
    public string viewAngle;
}

/// <summary>
/// 玩家坦克属性, by model number.
/// </summary>
[Serializable]
public class SkinProperty
{
    public string id;
    public string fullHp;
    public string attack;
    public string moveSpeed;
    public string attackSpeed;
    public string bulletSpeed;
    public string bulletRange;
    public string attackRange;
    public string bulletNum;
    public string bulletTime;
    public string bulletType;
    public string shootBulletNumOnce;
}

/// <summary>
/// 散射技能, by level.
/// </summary>
[Serializable]
public class SanSheSkill
{
    public string level;
    public string energyValue;
    public string oneRoundBullet;
    public string angleRange;
    public string bulletSpeed;
    public string attackRange;
    public string onceRound;
    public string attackEveBullet;
}

/// <summary>
/// 定点打击技能, by level.
/// </summary>
[Serializable]
public class PointShootingSkill
{
    public string level;
    public string energyValue;
    public string oneRoundBullet;
    public string attackAddPer;
    public string bulletSpeed;
    public string attackRange;
    public string attackEveBullet;
}

/// <summary>
/// 关卡任务, by level id.
/// </summary>
[Serializable]
public class TaskInfoData
{
    public string id;
    public string taskType;
    public string killNum;
    public string time;
    public string tragetId;
    public string bossId;
    public string star1;
    public string star2;
    public string star3;
}

/// <summary>
/// 多语言文本, by id.
/// </summary>
[Serializable]
public class LanguageData
{
    public string id;
    public string chinese;
    public string english;
    public string tradeChinese;
}

/// <summary>
/// 坦克模型等阶: the model tier of each tank level.
/// </summary>
[Serializable]
public class TankModleData
{
    public string id;
    public string level1;
    public string level2;
    public string level3;
    public string level4;
    public string level5;
    public string level6;
    public string level7;
    public string level8;
    public string level9;
    public string level10;
}

/// <summary>
/// 坦克升级加成 (percentages), by level.
/// </summary>
[Serializable]
public class TankUpgradeData
{
    public string level;
    public string hp;
    public string attack;
    public string moveSpeed;
    public string shootRange;
    public string consumeCoin;
}

/// <summary>
/// 坦克皮肤颜色: "1" where the model has that colour.
/// </summary>
[Serializable]
public class TankSkinData
{
    public string id;
    public string red;
    public string orange;
    public string yellow;
    public string green;
    public string blue;
    public string indigo;
    public string purple;
    public string pink;
}

/// <summary>
/// 关卡奖励卡片, by level id.
/// </summary>
[Serializable]
public class CardData
{
    public string levelId;
    public string cardId;
    public string min;
    public string max;
}
