/*
 * Resolves pool objects by enum name. GetPool finds a SpawnPool in PoolManager.Pools by the enum's
 * text. GetPoolObj loads a prefab from Resources under "Pool/" once and caches it by name. The
 * Spawn extension chains these, so a PoolObjName value spawns its cached prefab from the given
 * pool.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

/// <summary>
/// 对象池管理器
/// </summary>
public class PoolMgr : Singleton<PoolMgr>
{
    Dictionary<string, GameObject> preObjDic;
    private PoolMgr()
    {
        preObjDic = new Dictionary<string, GameObject>();
    }




    #region v2扩展

    #region 获取SpawnPool实例
    /// <summary>
    /// 通过枚举类型给出的名字获取SpawnPool
    /// </summary>
    /// <param name="poolNameEnum"></param>
    /// <returns></returns>
    public SpawnPool GetPool(PoolNameEnum poolNameEnum)
    {
        return PoolManager.Pools[poolNameEnum.ToString()];
    }
    #endregion






    #region 获取对象池中声明要重用的对象
    /// <summary>
    /// 读取对象以重用
    /// </summary>
    /// <param name="name">名字</param>
    /// <returns>游戏物体</returns>
    public GameObject GetPoolObj(string name)
    {
        if (preObjDic.ContainsKey(name))
        {
            return preObjDic[name];
        }
        // The load result is cached even when it is null, so a missing prefab is not retried.
        preObjDic.Add(name, Resources.Load<GameObject>("Pool/" + name));
        return preObjDic[name];
    }
    #endregion
    #endregion
}

/// <summary>
/// 扩展SpawnPool的方法
/// </summary>
public static class ExternSpawnPool
{
    /// <summary>
    /// 检索出一个游戏物体
    /// </summary>
    /// <param name="spawnPool">SpawnPool对象</param>
    /// <param name="poolObjName">要检索物体的枚举名字</param>
    /// <returns></returns>
    public static Transform Spawn(this SpawnPool spawnPool, PoolObjName poolObjName)
    {
        return spawnPool.Spawn(PoolMgr.Instance.GetPoolObj(poolObjName.ToString()));
    }
}
