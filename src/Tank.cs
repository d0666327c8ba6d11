/*
 * Runs one tank, player or AI, through its life. Init loads stats from the config tables: the skin
 * plus its upgrade tier for the player, or the AI table for ai and boss tanks. It then seeds the
 * reactive hp and ammo and subscribes to the restart event. SetHp applies hits and, on death,
 * hides the tank, credits the killer remembered by SetAttackTank and raises the death and
 * game-over events. In Update the player's turret aims at the nearest tank, SetBulletNum spends
 * and refills ammo, and OnGameReStart restores the starting state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using System.Globalization;

/// <summary>
/// 当前坦克
/// </summary>
public class Tank : MonoBehaviour
{
    /// <summary>
    /// Captured at the end of Init and restored by OnGameReStart.
    /// </summary>
    Vector3 initPos;
    /// <summary>
    /// 是否在草丛中
    /// </summary>
    public bool isInGrass;

    /// <summary>
    /// tank 配置id
    /// </summary>
    public string id;

    /// <summary>
    /// 配置表里面ai 的id
    /// </summary>
    public string aiConfigId;

    #region 各种值
    /// <summary>
    /// Created in Init from fullHp, so it is null until Init has run.
    /// </summary>
    public ReactiveProperty<float> hp;

    /// <summary>
    /// 血量
    /// </summary>
    public float fullHp;

    /// <summary>
    /// 攻击力
    /// </summary>
    public float attack;

    /// <summary>
    /// 移动速度
    /// </summary>
    public float moveSpeed;

    /// <summary>
    /// 攻速
    /// </summary>
    public float attackSpeed;

    /// <summary>
    /// 子弹速度
    /// </summary>
    public float bulletSpeed;

    /// <summary>
    /// 子弹射程
    /// </summary>
    public float bulletRange;

    /// <summary>
    /// 角色的攻击范围
    /// </summary>
    public float attackRange;

    /// <summary>
    /// Chooses the player or AI branch in Init, Update, SetHp and OnGameReStart.
    /// </summary>
    public TankType tankType;

    public Transform bulletPos;

    /// <summary>
    /// The turret; Init finds it by name and LookAtAi rotates it.
    /// </summary>
    public Transform paota;

    /// <summary>
    /// 这是普通子弹还是技能子弹
    /// </summary>
    public BulletType bulletType;

    /// <summary>
    /// Read from skin data, so it is only set for the player.
    /// </summary>
    public int shootBulletNumOnce;

    /// <summary>
    /// While true, Update skips the player's auto-aim.
    /// </summary>
    public bool isSkilling;

    /// <summary>
    /// 击杀数量
    /// </summary>
    public int killNum;
    #endregion

    /// <summary>
    /// 最终攻击打到
    /// </summary>
    private Tank _attackTank;
    /// <summary>
    /// Read-only view; set by SetAttackTank and cleared by ConsoleMaskAttack or a restart.
    /// </summary>
    public Tank attackTank { get { return _attackTank;} }

    /// <summary>
    ///  检测的间隔时间
    /// </summary>
    float stepTime = 0.5f;
   /// <summary>
   /// Stopped by OnGameReStart if it has been assigned.
   /// </summary>
   public Coroutine skillCoroutine;

   /// <summary>
   /// _hp is added to hp, so damage is passed in as a negative value. The killer credited is the
   /// attackTank field set by SetAttackTank, which clears consoleMaskAttack seconds after the last
   /// hit.
   /// </summary>
   public void SetHp(float _hp, Tank  attakTank=null)
    {
        if(hp!=null)
            hp.Value +=_hp;

		if (hp.Value <= 0)
		{
            // Deactivating the object also stops its coroutines, including ConsoleMaskAttack, so
            // attackTank stays set until a restart clears it.
            gameObject.SetActive(false);
            // The death effect comes from the Game pool at the tank's position and is returned to
            // the pool after 3 seconds.
            var dieEffect = PoolMgr.Instance.GetPool(PoolNameEnum.Game).Spawn(PoolObjName.tank_die);
			dieEffect.position = transform.position;
			PoolMgr.Instance.GetPool(PoolNameEnum.Game).Despawn(dieEffect, 3);
            if (attackTank != null)
            {
                attackTank.killNum++;
            }
            // During guidance, the deaths of two specific tank ids move the guidance state on;
            // deaths of other ids leave it unchanged.
            if (GameManager.isGuidance.Value)
            {
                if (id == "1002")
                {
                    GameManager.SetGuidanceState(GuidanceState.finish);
                }
                else if (id == "2001")
                {
                    GameManager.SetGuidanceState(GuidanceState.moveToSkillAi);
                }
            }
            // The death event fires for every tank; a player death then also ends the game with
            // false.
            GameEvent.tankDiedEvent.Invoke(this);
            if(tankType== TankType.player)
            {
                GameEvent.gameOverEvent.Invoke(false);
            }
		}
    }
    private BehaviorDesigner.Runtime.BehaviorTree behaviorTree;
    /// <summary>
    /// The object needs children named bulletPos and paota. AI and boss tanks also need TankInfo
    /// and BehaviorTree components and an object tagged waypoint.
    /// </summary>
    public void Init(string tankId, TankType _tankType)
    {
        id = tankId;
        killNum = 0;
        tankType = _tankType;
        isInGrass = false;
        // wt must exist before SetAttackTank starts ConsoleMaskAttack, which yields on it.
        wt = new WaitForSeconds(consoleMaskAttack);
        isSkilling = false;
        bulletPos = TjTools.Instance.Find(gameObject, "bulletPos").transform;
        paota = TjTools.Instance.Find(gameObject, "paota").transform;

        if (tankType == TankType.ai|| tankType == TankType.boss)
        {
            int configId=GetComponent<TankInfo>().aiConfigID;
            // An unset aiConfigID of 0 is replaced by 2, so that tank reads AI row "2".
            configId =  (configId==0?2:configId);
            aiConfigId = configId.ToString();
            SetAiProperty();
            SetBehaviorTree();

		}
    
        else
        {
            SetPlayerProperty();
        }
        //max hp
        hp = new ReactiveProperty<float>(fullHp);
        // The listener is removed again in OnDestroy.
        GameEvent.gameRestarEvent.AddListener(OnGameReStart);
        // For AI tanks, SetBehaviorTree has already moved the tank onto its first waypoint, so a
        // restart returns it there.
        initPos = transform.position;
        if(gameObject.GetComponent<Pathfinding.DynamicGridObstacle>()!=null)
        {
            gameObject.GetComponent<Pathfinding.DynamicGridObstacle>().enabled = true;
        }
          
    }

    void Update()
    {
        if (tankType == TankType.player && !isSkilling)
        {
            LookAtAi();
        }
    }

    /// <summary>
    /// fullHp and attack go through int.Parse, so decimal values in those columns fail. Any failure
    /// logs the id, and the fields not yet parsed keep their previous values.
    /// </summary>
    private void SetAiProperty()
    {
        try
        {
            AiProperty aiData = DataMgr.Instance.GetAiData(aiConfigId);
            fullHp = int.Parse(aiData.fullHp);
            attack = int.Parse(aiData.attack);
            moveSpeed = float.Parse(aiData.zhunjiSpeed, CultureInfo.InvariantCulture);
            xunluoSpeed = float.Parse(aiData.xunluoSpeed, CultureInfo.InvariantCulture);
            attackSpeed = float.Parse(aiData.attackSpeed, CultureInfo.InvariantCulture);
            bulletSpeed = float.Parse(aiData.bulletSpeed, CultureInfo.InvariantCulture);
            bulletRange = float.Parse(aiData.bulletRange, CultureInfo.InvariantCulture);
            attackRange = float.Parse(aiData.attackRange, CultureInfo.InvariantCulture);
            viewRange = float.Parse(aiData.viewRange, CultureInfo.InvariantCulture);
            viewAngle = float.Parse(aiData.viewAngle, CultureInfo.InvariantCulture);
        }
        catch (System.Exception)
        {

            Debug.LogError("aiCOnfigId:" + aiConfigId);
        }

    }

    /// <summary>
    /// 初始化ai 行为树
    /// </summary>
    private void SetBehaviorTree()
    {
        // Stats are pushed into tree variables by name. The chase value comes from moveSpeed and
        // is written under "zhuijiSpeed".
        behaviorTree = GetComponent<BehaviorDesigner.Runtime.BehaviorTree>();
        behaviorTree.SetVariableValue("attackSpeed", attackSpeed);
        behaviorTree.SetVariableValue("xunluoSpeed", xunluoSpeed);
        behaviorTree.SetVariableValue("zhuijiSpeed", moveSpeed);
        behaviorTree.SetVariableValue("bulletSpeed", bulletSpeed);
        behaviorTree.SetVariableValue("bulletRange", bulletRange);
        behaviorTree.SetVariableValue("attackRange", attackRange);
        behaviorTree.SetVariableValue("viewRange", viewRange);
        behaviorTree.SetVariableValue("viewAngle", viewAngle);

        //wayPoint
        Transform waypointTf = GameObject.FindGameObjectWithTag("waypoint").transform;
        List<GameObject> waypointLis = new List<GameObject>();
        // Every child of the waypoint root whose name equals id contributes its own children, in
        // order, to the path.
        foreach (Transform item in waypointTf)
        {
            if (item.name ==id)
            {
                foreach (Transform itemPoint in item)
                {
                    waypointLis.Add(itemPoint.gameObject);
                }
            }
        }
        // The first path point becomes the spawn position, so at least one point must exist for
        // this id.
        transform.position = waypointLis[0].transform.position;
        behaviorTree.SetVariableValue("waypointsLis", waypointLis);

    }

    private void SetPlayerProperty()
    {

        Debug.Log("skin:"+PlayerMgr.GetCurrentSkinId());
        // Integer division by 1000 gives the tank series used for the upgrade level; skin 3005
        // gives series 3.
        int skinId = PlayerMgr.GetCurrentSkinId();
        SkinProperty skinData = DataMgr.Instance.GetSkinPropertyData(skinId);
        //获取等阶属性
        TankUpgradeData tankUpgradeData= DataMgr.Instance.GetTankUpgradeInfo(skinId / 1000, PlayerMgr.Instance.GetTankLvel(skinId / 1000));

        // Upgrade columns are percentages: a base of 1000 hp with an hp bonus of "20" gives 1000 ×
        // 1.2 = 1200.
        fullHp = int.Parse(skinData.fullHp) * (1 + float.Parse(tankUpgradeData.hp, CultureInfo.InvariantCulture) / 100);
        //攻击力= 皮肤表中攻击力 * （1+等级表中的攻击力加成）
        attack = int.Parse(skinData.attack) * (1 + float.Parse(tankUpgradeData.attack, CultureInfo.InvariantCulture) / 100);
        moveSpeed = float.Parse(skinData.moveSpeed, CultureInfo.InvariantCulture) * (1 + float.Parse(tankUpgradeData.moveSpeed, CultureInfo.InvariantCulture) / 100);
        attackSpeed = float.Parse(skinData.attackSpeed, CultureInfo.InvariantCulture);
        bulletSpeed = float.Parse(skinData.bulletSpeed, CultureInfo.InvariantCulture);
        bulletRange = float.Parse(skinData.bulletRange, CultureInfo.InvariantCulture) * (1 + float.Parse(tankUpgradeData.shootRange, CultureInfo.InvariantCulture) / 100);
        attackRange = float.Parse(skinData.attackRange, CultureInfo.InvariantCulture);
        bulletNum = int.Parse(skinData.bulletNum);
        bulletTime = float.Parse(skinData.bulletTime, CultureInfo.InvariantCulture);
          
            bulletType = (BulletType)int.Parse(skinData.bulletType);
        shootBulletNumOnce=int.Parse(skinData.shootBulletNumOnce);
        // Created only here, so currentBulletNum stays null for AI tanks, which is why
        // SetBulletNum checks it.
        currentBulletNum = new ReactiveProperty<int>(bulletNum);
    }


    #region 技能相关

    public int bulletNum;
    public float bulletTime;
	public ReactiveProperty<int> currentBulletNum;

    /// <summary>
    /// 锁定敌人
    /// </summary>
    public void LookAtAi()
    {
        //自动追踪中 不需要锁定
        if(FireController.isFireAutom)
        {
            return;
        }
        // Nearby tanks are scanned only every stepTime (0.5 s), while the turret keeps following
        // lockTraget every frame.
        timer += Time.deltaTime;
        if (timer > stepTime)
        {
            // Radius 5, tank layer only.
            colliders = Physics.OverlapSphere(transform.position, 5, 1 << LayerMask.NameToLayer("tank"));
            colliderLis = new List<Collider>(colliders);
            if (colliderLis.Contains(gameObject.GetComponent<Collider>()))
            {
                // The tank's own collider is dropped so it never targets itself.
                colliderLis.Remove(gameObject.GetComponent<Collider>());
            }
            if (colliderLis.Count < 1)
            {
                // With nothing in range the turret is straightened. The timer is not reset, so the
                // scan repeats every frame until a tank appears.
                paota.localEulerAngles = Vector3.zero;
                return;
            }

            int index = 0;
            float dis = Vector3.Distance(colliderLis[index].transform.position, transform.position);
            // A linear search for the nearest tank; on a tie the earlier one is kept.
            for (int i = 1; i < colliderLis.Count; i++)
            {
                if (Vector3.Distance(colliderLis[i].transform.position, transform.position) < dis)
                {
                    index = i;
                    dis = Vector3.Distance(colliderLis[i].transform.position, transform.position);
                }
            }

            lockTraget = colliderLis[index].gameObject;
            timer = 0;
        }

        if (lockTraget != null)
        {
            paota.LookAt(lockTraget.transform);
        }
    }

    private float timer;
    Collider[] colliders;
    List<Collider> colliderLis;
    GameObject lockTraget;

    /// <summary>
    /// 恢复炮弹
    /// </summary>
    /// <param name="addNum"></param>
    public void SetBulletNum(int addNum)
    {
        if (currentBulletNum != null)
        {
            currentBulletNum.Value += addNum;
        }
		
        if (currentBulletNum != null && currentBulletNum.Value <= 0)
        {
			// Reaching zero schedules a refill after bulletTime. With bulletNum 3, three calls
			// with -1 leave 0, and bulletTime seconds later the count is back to 3.
			UniRx.Observable.Timer(System.TimeSpan.FromSeconds(bulletTime))
             .Subscribe(_ =>
             {
                 currentBulletNum.Value = bulletNum;
             });
        }
    }
    #endregion


    #region 追迹相关
    public float xunluoSpeed;
    public float viewRange;
    public float viewAngle;
    GameObject nav;
    Vector3 tragetPos;

    #endregion

    #region 攻击相关

    WaitForSeconds wt;

    /// <summary>
    /// 未攻击到玩家的时候 继续追迹攻击时间
    /// </summary>
    private float consoleMaskAttack = 5;
    public void SetAttackTank(Tank tank)
    {
        // StartCoroutine cannot run on an inactive object. Stopping and restarting by name resets
        // the window, so each hit extends the credit for another 5 seconds.
        if(gameObject.activeInHierarchy)
        {
            
            StopCoroutine("ConsoleMaskAttack");
            _attackTank = tank;
            StartCoroutine("ConsoleMaskAttack");
        }
      
    }
    IEnumerator ConsoleMaskAttack()
    {
        // wt is built once in Init from consoleMaskAttack.
        yield return wt;
        _attackTank = null;
    }

    #endregion
    /// <summary>
    /// 重新游戏
    /// </summary>
    void OnGameReStart()
    {
        killNum = 0;
        transform.position = initPos;

        isInGrass = false;
        // Dead tanks were deactivated in SetHp, so reactivation comes before the rest of the
        // reset.
        gameObject.SetActive(true);
        isSkilling = false;
        if (skillCoroutine != null)
        {
            StopCoroutine(skillCoroutine);
        }
        _attackTank = null;

        // Setting Value notifies hp subscribers of the refill.
        hp.Value = fullHp;
        if (tankType == TankType.player)
        {
            // The player refills ammo and skill energy; AI tanks restart their behaviour tree
            // instead.
            currentBulletNum.Value = bulletNum;
            PlayerMgr.Instance.skillEnergyValue.Value = PlayerMgr.Instance.totalSkillEnergyValue;
        }
        else
        {
            behaviorTree.Start();
			if(nav!=null)
				nav.transform.position = transform.position;
        }


    }

    private void OnDestroy()
    {
        // Keeps later restarts from calling into a destroyed tank.
        GameEvent.gameRestarEvent.RemoveListener(OnGameReStart);
    }


    public string TankToString()
    {
        return string.Format("id:{0} fullHp:{1} attack:{2} moveSpeed:{3} attackSpeed:{4} bulletSpeed:{5} bulletRange:{6} attackRange:{7} tankType:{8} xunluoSpeed:{9} viewRange:{10} viewAngle:{11}",id,fullHp,attack,moveSpeed,attackSpeed,bulletSpeed,bulletRange,attackRange, tankType, xunluoSpeed, viewRange, viewAngle);
    }
}
