using UnityEngine;

/// <summary>
/// 坦克信息  用于判断应该是什么ai 控制
/// </summary>
public class TankInfo : MonoBehaviour {

    /// <summary>
    /// 坦克类型
    /// </summary>
    public int rankModleID;

    /// <summary>
    /// 等级 
    /// </summary>
    public int modleLevelID;

    /// <summary>
    /// tankAI 配置表
    /// </summary>
    public int aiConfigID;
}
