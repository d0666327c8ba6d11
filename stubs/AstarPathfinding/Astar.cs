// Stands in for the A* Pathfinding Project: AIPath, Seeker (a straight-line path, no graph search), AstarPath, Int3, GraphNode, DynamicGridObstacle.
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

/// <summary>Holds the mover's target; moves nothing.</summary>
public class AIPath : MonoBehaviour
{
    public bool canMove = true;
    public Transform target;
}

/// <summary>Each Update while this object's AIPath has a target: the nodes one unit apart from here to the target.</summary>
public class Seeker : MonoBehaviour
{
    public List<GraphNode> lastCompletedNodePath;

    void Update()
    {
        AIPath aiPath = GetComponent<AIPath>();
        if (aiPath == null || aiPath.target == null)
        {
            return;
        }
        Vector3 from = transform.position;
        Vector3 to = aiPath.target.position;
        float length = Vector3.Distance(from, to);
        Vector3 step = (to - from).normalized;
        List<GraphNode> path = new List<GraphNode>();
        for (int i = 0; i <= (int)Math.Ceiling(length); i++)
        {
            path.Add(new GraphNode { position = new Int3(i < length ? from + step * i : to) });
        }
        lastCompletedNodePath = path;
    }
}

/// <summary>The graph owner; Scan does nothing, there is no graph.</summary>
public class AstarPath : MonoBehaviour
{
    public void Scan()
    {
    }
}

namespace Pathfinding
{
    /// <summary>A position in whole millimetres.</summary>
    public struct Int3
    {
        public int x;
        public int y;
        public int z;

        internal Int3(Vector3 v)
        {
            x = (int)Math.Round(v.x * 1000);
            y = (int)Math.Round(v.y * 1000);
            z = (int)Math.Round(v.z * 1000);
        }

        public static explicit operator Vector3(Int3 ob) => new Vector3(ob.x * 0.001f, ob.y * 0.001f, ob.z * 0.001f);
    }

    public class GraphNode
    {
        public Int3 position;
    }

    /// <summary>Marks an obstacle for graph updates; nothing to update here.</summary>
    public class DynamicGridObstacle : MonoBehaviour
    {
    }
}
