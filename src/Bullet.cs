using UnityEngine;

/// <summary>
/// 子弹: flies for its life time, hurts the first tank of the other side it touches, breaks walls.
/// </summary>
public class Bullet : MonoBehaviour
{
    Tank owner;
    bool ownerIsPlayer;
    float attack;
    float lifeTime;
    float timer;
    bool flying;

    public void Init(float speed, float lifeTime, Vector3 direction, Tank owner, float attack, SkillType skillType)
    {
        this.owner = owner;
        ownerIsPlayer = owner.tankType == TankType.player;
        this.attack = attack;
        this.lifeTime = lifeTime;
        timer = 0;
        flying = true;
        GetComponent<Rigidbody>().velocity = direction.normalized * speed;
    }

    void Update()
    {
        if (!flying)
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer >= lifeTime)
        {
            Despawn();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!flying)
        {
            return;
        }
        Tank tank = other.GetComponent<Tank>();
        if (tank != null)
        {
            // The player's bullets hurt ai and boss tanks, theirs hurt the player.
            if (tank.gameObject.activeInHierarchy && (tank.tankType == TankType.player) != ownerIsPlayer)
            {
                tank.SetAttackTank(owner);
                tank.SetHp(-attack, owner);
                Despawn();
            }
            return;
        }
        BrokenWall wall = other.GetComponent<BrokenWall>();
        if (wall != null)
        {
            wall.Hit();
            Despawn();
        }
    }

    void Despawn()
    {
        flying = false;
        PoolMgr.Instance.GetPool(PoolNameEnum.Game).Despawn(transform);
    }
}
