/*
 * Builds, for the current scene, a lookup from each tank's GameObject to the Tank component that
 * is added to it at startup. Init registers every object tagged "ai" and the one tagged "Player".
 * The next loadScenesEvent empties the lookup so the new scene starts fresh.
 */
using System.Collections.Generic;
using JALLATIX;
using UnityEngine;

public class TankMgr :Singleton<TankMgr>{
    private TankMgr() { }

    private Dictionary<GameObject, Tank> _tankDic;

    public Dictionary<GameObject, Tank> tankDic
    {
        get
        {
            if (_tankDic == null)
            {
                _tankDic = new Dictionary<GameObject, Tank>();
            }
            return _tankDic;
        }
        set
        {
            _tankDic = value;
        }
    }

    public void Init()
    {
        GameObject[] aiObjects = GameObject.FindGameObjectsWithTag("ai");
        // 将其加入
        foreach (GameObject obj in aiObjects)
        {
            Tank tank = obj.AddComponent<Tank>();
            
            tank.Init(obj.name, TankType.ai);//设置Id
            // Dictionary.Add throws on a duplicate key, so Init must run only once per scene.
            tankDic.Add(obj, tank);
            //如果没有A star赶紧补一个
            if (obj.GetComponent<AIPath>()==null)
            {
                obj.AddComponent<AIPath>();
            }
        }
        GameObject player=GameObject.FindGameObjectWithTag("Player");
        Tank playerTank= player.AddComponent<Tank>();
        // The player always gets the id and name "10000".
        player.name = "10000";
        playerTank.Init("10000", TankType.player);
        
        tankDic.Add(player, playerTank); //存储主角数据
        //新手
        if (GameManager.isGuidance.Value)
        {
            playerTank.transform.position = ConstValue.guidanceBornPos;
        }

        GameEvent.loadScenesEvent.AddListener(OnLoadScenes);
        
    }

    private void OnLoadScenes(int level)
    {
        // Setting the field to null makes the getter create an empty dictionary on the next
        // access.
        _tankDic = null;
        
        GameEvent.loadScenesEvent.RemoveListener(OnLoadScenes);
    }
}
