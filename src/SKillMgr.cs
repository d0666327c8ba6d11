/*
 * Spawns and launches bullets for tank attacks: a single shot, a scatter volley skill and a rapid
 * point-shooting skill. Each bullet comes from the Game pool, is reset and placed at the tank's
 * muzzle, and gets its speed, lifetime, direction, owner and damage through Bullet.Init. Each shot
 * also kicks the turret back through FireEffect. The skills run as coroutines on GameManager, read
 * their numbers from PlayerMgr as strings, report progress through skillProgressEvent and call an
 * optional callback when they finish.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using System.Globalization;

public class SKillMgr:Singleton<SKillMgr> {

    private SKillMgr() { }
    #region 开炮技能
    /// <summary>
    /// 发射一个子弹
    /// </summary>
    public void ShootOneBullet(Tank tank,PoolObjName bulletName,float  effectTime = 0.5f)
    {
        ShootOneBullet(tank, bulletName, Vector3.zero, effectTime);
    }
    public void ShootOneBullet(Tank tank, PoolObjName bulletName, Vector3 offesetPos, float effectTime = 0.5f)
    {
        GameObject bullet=PoolMgr.Instance.GetPool(PoolNameEnum.Game).Spawn(bulletName)
            .gameObject;
        // The offset is measured along the muzzle's right and up axes, so (0.1,0,0) moves the
        // spawn 0.1 to the muzzle's right; offset z is ignored.
        bullet.transform.position = tank.bulletPos.position + tank.bulletPos.right*offesetPos.x+tank.bulletPos.up*offesetPos.y;

        // Velocity, rotation and scale are reset so that nothing from an earlier use of the pooled
        // object carries over.
        bullet.GetComponent<Rigidbody>().velocity = Vector3.zero;
        bullet.transform.eulerAngles = Vector3.zero;
        bullet.transform.localScale = Vector3.one*0.2f;
        // The second argument is travel time: the firing tank's range divided by its speed.
        bullet.GetComponent<Bullet>().Init(tank.bulletSpeed, tank.bulletRange/tank.bulletSpeed ,tank.paota.forward, tank,tank.attack,SkillType.None);
        FireEffect(effectTime, tank);
    }

    private void FireEffect(float effectTime, Tank tank)
    {
        // Recoil: the turret jumps 0.2 back along its forward axis, then tweens back to local
        // position zero over effectTime; each call pushes back from wherever the turret is at that
        // moment.
        tank.paota.position += tank.paota.forward*0.2f*-1;
        tank.paota.DOLocalMove(Vector3.zero, effectTime);
    }

    public void FireSanSheSkill(Tank tank, PoolObjName bulletName, float effectTime = 0.5f,Action callback = null)
    {
        // The coroutine runs on GameManager, and its handle replaces any earlier one held in
        // tank.skillCoroutine.
        tank.skillCoroutine=GameManager.Instance.StartCoroutine(_FireSanSheSkill(tank, bulletName, effectTime, callback));
    }

    /// <summary>
    /// 散射技能需要的时间为0.5s
    /// </summary>
    /// <param name="bulletName"></param>
    /// <param name="effectTime"></param>
    private IEnumerator _FireSanSheSkill(Tank tank, PoolObjName bulletName, float effectTime,Action callback)
    {
        
        // Counts are parsed with int.Parse in the current culture and decimals in the invariant
        // culture; a malformed field throws and ends the skill before any bullet is fired.
        SanSheSkill info = PlayerMgr.Instance.GetSanSheSkillInfo();

        //每轮发射的子弹数量
        int _oneRoundBullet = int.Parse(info.oneRoundBullet);
        //夹角
        int angle = int.Parse(info.angleRange);
        //子弹射击速度
        float speed = float.Parse(info.bulletSpeed, CultureInfo.InvariantCulture);
        //最大攻击范围
        float attackRange = float.Parse(info.attackRange, CultureInfo.InvariantCulture);
        //轮数
        int round = int.Parse(info.onceRound);
        //每发子弹的攻击力
        int attack = int.Parse(info.attackEveBullet);

        // Each round fires its whole fan at once, waits 0.1 s, then reports progress; with 3
        // rounds, progress goes 1/3, 2/3, 3/3 and the skill ends about 0.4 s after it starts.
        for (int j = 0; j < round; j++)
        {
            for (int i = 0; i < _oneRoundBullet; i++)
            {
                GameObject bullet=PoolMgr.Instance.GetPool(PoolNameEnum.Game).Spawn(bulletName).gameObject;
                bullet.transform.position = tank.bulletPos.position;
                bullet.GetComponent<Rigidbody>().velocity = Vector3.zero;
                bullet.transform.eulerAngles = Vector3.zero;
                bullet.transform.localScale = Vector3.one * 0.2f;
                // Bullets fan evenly across the angle, centred on the turret: with angle 60 and 5
                // bullets, the yaws are -30, -15, 0, 15 and 30. A single bullet flies straight ahead.
                bullet.GetComponent<Bullet>().Init(speed, attackRange/speed, Quaternion.Euler(0, _oneRoundBullet > 1 ? -angle / 2f + angle / (_oneRoundBullet - 1f) * i : 0, 0) * tank.paota.forward, tank,attack,SkillType.SanShe);
                FireEffect(effectTime, tank);
            }
            yield return new WaitForSeconds(0.1f);
            GameEvent.skillProgressEvent.Invoke(j + 1, round);
            // A destroyed tank compares equal to null in Unity, so the loop stops after the
            // current round; the callback below still runs.
            if(tank==null)
                break;
        }
        

        yield return new WaitForSeconds(0.1f);
        if (callback != null)
        {
            callback();
        }
    }

    public void FireDingDianSkill(Tank tank, PoolObjName bulletName, float effectTime = 0.5f, Action callback = null)
    {
        tank.skillCoroutine=GameManager.Instance.StartCoroutine(_FireDingDianSkill(tank, bulletName, effectTime, callback));
    }

    IEnumerator _FireDingDianSkill(Tank tank, PoolObjName bulletName, float effectTime = 0.5f, Action callback = null)
    {
        PointShootingSkill info = PlayerMgr.Instance.GetPointShootingSkillInfo();
        //每轮发射的子弹数量
        int _oneRoundBullet = int.Parse(info.oneRoundBullet);
        //每打一发子弹增加的攻击倍数
        float addper = float.Parse(info.attackAddPer, CultureInfo.InvariantCulture)/100f;
        //子弹射击速度
        float speed = float.Parse(info.bulletSpeed, CultureInfo.InvariantCulture);
        //最大攻击范围
        float attackRange = float.Parse(info.attackRange, CultureInfo.InvariantCulture);
        //基础攻击力
        float attack = float.Parse(info.attackEveBullet, CultureInfo.InvariantCulture);

        // Bullets go one at a time 0.1 s apart, each stronger by the factor 1+addper: attack 100
        // with attackAddPer "10" gives 100, 110, 121.
        for (int i = 0; i < _oneRoundBullet; i++)
        {
            GameObject bullet=PoolMgr.Instance.GetPool(PoolNameEnum.Game).Spawn(bulletName).gameObject;
            bullet.transform.position = tank.bulletPos.position;
            bullet.GetComponent<Rigidbody>().velocity = Vector3.zero;
            bullet.transform.eulerAngles = Vector3.zero;
            bullet.transform.localScale = Vector3.one * 0.2f;
            bullet.GetComponent<Bullet>().Init(speed, attackRange/speed, tank.paota.forward, tank,attack*(float)Math.Pow(1+addper,i),SkillType.PointShooting);
            FireEffect(effectTime, tank);
            yield return new WaitForSeconds(0.1f);
            GameEvent.skillProgressEvent.Invoke(i + 1, _oneRoundBullet);
            if(tank==null)
                break;
        }
        yield return new WaitForSeconds(0.1f);
        if (callback != null)
        {
            callback();
        }
    }


    #endregion

    public static SkillType GetSkill(int id)
    {
        SkillType s = SkillType.None;
        // Id 1 maps to SanShe, id 2 to PointShooting, and any other id to None.
        switch (id)
        {
            case 1:
                s = SkillType.SanShe;
                break;
            case 2:
                s = SkillType.PointShooting;
                break;
        }

        return s;
    }
}
