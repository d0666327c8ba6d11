/*
 * Serves read-only lookups into one TankLevelGameData asset that is loaded from Resources under
 * "GameData". The static gameData property loads the asset on first access and caches it. Each Get
 * method scans one of its arrays in order and returns the first row whose string key equals the
 * argument, or null when none does. Integer arguments are turned into strings with ToString before
 * the comparison, so table keys must be plain decimal text: 7 matches "7" but not "07".
 * GetTankModleLevel differs: it keeps scanning and returns a parsed number rather than a row.
 * GetTankSkinColors builds on the private GetTankSkinInfo.
 */
using UnityEngine;

/// <summary>
/// 数据管理器
/// </summary>
public class DataMgr : Singleton<DataMgr>
{
    #region  挂载数据
    private static TankLevelGameData _gameData;

    private DataMgr() { }

    public static TankLevelGameData gameData
    {
        get
        {
            // A failed load leaves the field null, so the next access calls Resources.Load again.
            if (_gameData == null)
            {
                _gameData = Resources.Load<TankLevelGameData>("GameData");
            }
            return _gameData;
        }
    }
    #endregion



    #region  获取数据

    public AiProperty GetAiData(string aiConfigId)
    {
        foreach (var item in gameData._AiProperties)
        {
            if (item.id == aiConfigId)
                return item;
        }
        return null;
    }

    public SkinProperty GetSkinPropertyData(int skinId)
    {
        // Ids above 1000 are reduced by integer division, so every variant above 1000 maps to its
        // base row: 3005 becomes 3. The value 1000 itself is left as it is.
        if (skinId > 1000)
        {
            skinId = skinId / 1000;
        }
        foreach (var item in gameData._skinProperty)
        {
            if (item.id == skinId.ToString())
                return item;
        }
        return null;
    }

    public SanSheSkill GetSanSheSkillData(int level)
    {
        foreach (var item in gameData._sanSheSkill)
        {
            if (item.level == level.ToString())
                return item;
        }
        return null;
    }

    public PointShootingSkill GetPointShootSkillData(int level)
    {
        foreach (var item in gameData._PointShootingSkill)
        {
            if (item.level == level.ToString())
                return item;
        }
        return null;
    }

    public TaskInfoData GetTaskInfo(int level)
    {
        foreach (var item in gameData._TaskInfo)
        {
            if (item.id == level.ToString())
                return item;
        }
        return null;
    }

    public LanguageData GetLanguageInfo(string id)
    {
        foreach (var item in gameData._LanguageData)
        {
            if (item.id == id)
                return item;
        }
        return null;
    }

    /// <summary>
    /// 坦克每一个等级原始科技值
    /// </summary>
    /// <param name="id"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public int GetTankModleLevel(int id, int level)
    {
        // Stays 1 when no row has the id, or when level is outside 1 to 10.
        int i = 1;
        // The loop does not stop at a match, so if several rows share the id the last one decides.
        // For example, id 2 with level 3 returns int.Parse of that row's level3 text.
        foreach (var item in gameData._TankModleData)
        {
            if (item.id == id.ToString())
            {
                switch (level)
                {
                    case 1:
                        i = int.Parse(item.level1);
                        break;
                    case 2:
                        i = int.Parse(item.level2);
                        break;
                    case 3:
                        i = int.Parse(item.level3);
                        break;
                    case 4:
                        i = int.Parse(item.level4);
                        break;
                    case 5:
                        i = int.Parse(item.level5);
                        break;
                    case 6:
                        i = int.Parse(item.level6);
                        break;
                    case 7:
                        i = int.Parse(item.level7);
                        break;
                    case 8:
                        i = int.Parse(item.level8);
                        break;
                    case 9:
                        i = int.Parse(item.level9);
                        break;
                    case 10:
                        i = int.Parse(item.level10);
                        break;
                    default:
                        break;
                }
            }
        }
        return i;
    }

    /// <summary>
    /// 获取坦克合成等级数据
    /// </summary>
    /// <param name="tankModle"></param>
    /// <returns></returns>
    public TankUpgradeData GetTankUpgradeInfo(int tankModle, int _level)
    {
        TankUpgradeData[] _data = null;
        // Only models 1, 2 and 3 select a table; any other value leaves _data null.
        switch (tankModle)
        {
            case 1:
                _data = gameData._Tank1UpgradeData;
                break;
            case 2:
                _data = gameData._Tank2UpgradeData;
                break;
            case 3:
                _data = gameData._Tank3UpgradeData;
                break;
        }
        foreach (var item in _data)
        {
            if (item.level == _level.ToString())
                return item;
        }
        return null;
    }
    /// <summary>
    /// 获取坦克皮肤在表里的id
    /// </summary>
    /// <param name="modleIndex"></param>
    /// <returns></returns>
    TankSkinData GetTankSkinInfo(int modleIndex)
    {
        // Uses the same reduction as GetSkinPropertyData, so 2001 looks up row 2.
        if (modleIndex > 1000)
        {
            modleIndex = modleIndex / 1000;
        }
        foreach (var item in gameData._TankSkinData)
        {
            if (item.id == modleIndex.ToString())
                return item;
        }
        return null;
    }

    /// <summary>
    /// 获取坦克皮肤颜色
    /// </summary>
    /// <param name="modleIndex"></param>
    /// <returns></returns>
    public System.Collections.Generic.List<TankSKinColor> GetTankSkinColors(int modleIndex)
    {
        TankSkinData skinData = GetTankSkinInfo(modleIndex);
        // Colors are added in the fixed order from red to pink, and only for columns that hold
        // exactly "1". A row with red and blue set to "1" yields [red, blue].
        System.Collections.Generic.List<TankSKinColor> colors = new System.Collections.Generic.List<TankSKinColor>();
        if (skinData.red == "1")
            colors.Add(TankSKinColor.red);
        if (skinData.orange == "1")
            colors.Add(TankSKinColor.orange);
        if (skinData.yellow == "1")
            colors.Add(TankSKinColor.yellow);
        if (skinData.green == "1")
            colors.Add(TankSKinColor.green);
        if (skinData.blue == "1")
            colors.Add(TankSKinColor.blue);
        if (skinData.indigo == "1")
            colors.Add(TankSKinColor.indigo);
        if (skinData.purple == "1")
            colors.Add(TankSKinColor.purple);
        if (skinData.pink == "1")
            colors.Add(TankSKinColor.pink);
        return colors;
    }
    /// <summary>
    /// 获取卡牌信息
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public CardData GetCardData(int level)
    {
        foreach (var item in gameData._CardData)
        {
            // Matched against levelId rather than id.
            if (item.levelId == level.ToString())
                return item;
        }
        return null;
    }

    #endregion
}
