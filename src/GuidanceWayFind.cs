/*
 * Draws a dotted trail of pooled guide circles along the path the Seeker last completed for this
 * object's AIPath. On every Update the previous circles are despawned from a wayPointBar
 * container. A circle is then spawned at every odd-indexed node, facing the AIPath target. When
 * the target becomes null, the trail is cleared and rebuilding stops for good.
 */
using UnityEngine;
using Pathfinding;

public class GuidanceWayFind : MonoBehaviour
{

    private Seeker seeker;
    private AIPath aIPath;

    private float timmer;

    private float updateTimmer = 0.2f;

    private bool isContinue = true;

    private Transform wayPointBar;
    private Transform tempCircle;


    void Start()
    {
        timmer = 0;
        // All circles are parented here so DesSpawnAllPoint can find and return them to the pool.
        wayPointBar = new GameObject("wayPointBar").transform;
        seeker = GetComponent<Seeker>();
        aIPath = GetComponent<AIPath>();
    }

    void Update()
    {
        if (isContinue)
        {
            UpdateGuidanceCircle();
        }      
    }

    /// <summary>
    /// 生成引导圈
    /// </summary>
    void UpdateGuidanceCircle()
    {
        //遍历节点
        if (aIPath.target == null)
        {
            // Nothing sets isContinue back to true, so the trail stays off even if a target is
            // assigned later.
            isContinue = false;
            DesSpawnAllPoint();
            return;
        }

        DesSpawnAllPoint();
        // The old circles were already cleared above, so a missing path or an inactive target
        // leaves no trail showing.
        if (seeker.lastCompletedNodePath == null || aIPath.target.gameObject.activeInHierarchy == false) return;
        // The loop stops before the last node and skips even indices. For a path of 6 nodes, i
        // runs from 0 to 4 and circles appear at nodes 1 and 3.
        for(int i=0;i< seeker.lastCompletedNodePath.Count - 1; ++i)
        {
            if (i % 2 == 0)
            {
                continue;
            }
            tempCircle = PoolMgr.Instance.GetPool(PoolNameEnum.Game).Spawn(PoolObjName.guidanceCirclePool);
            tempCircle.position = (Vector3)seeker.lastCompletedNodePath[i].position;
            tempCircle.LookAt(aIPath.target);
            tempCircle.SetParent(wayPointBar);
        }
    }

    /// <summary>
    /// 销毁所有点
    /// </summary>
    private void DesSpawnAllPoint()
    {
        foreach (Transform child in wayPointBar)
        {
            // Only active children are handed back to the pool; inactive ones stay in the
            // container.
            if (child.gameObject.activeInHierarchy)
            {
                PoolMgr.Instance.GetPool(PoolNameEnum.Game).Despawn(child);
            }       
        }
    }
}
