/// <summary>
/// Reward summary for a won level, filled by GameCtrl.OnGameover. time is whole seconds; starNum
/// is stars, 1 to 3.
/// </summary>
public class GamePassResult
{
    /// <summary>
    /// 获取金币的数量
    /// </summary>
    public int coinCount;
    /// <summary>
    /// 获取卡片的数量
    /// </summary>
    public int cardNum;   
    /// <summary>
    /// 获取卡片Id
    /// </summary>
    public int cardId;  
    /// <summary>
    /// 击杀坦克数量
    /// </summary>
    public int killNum;
    /// <summary>
    /// 耗时
    /// </summary>
    public int time;
    /// <summary>
    /// 获得的星星数
    /// </summary>
    public int starNum;
}
