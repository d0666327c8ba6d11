/*
 * TaskInfo holds one level's loaded data: its type, kill count or time target, target and boss id
 * lists, and three star values. TaskInfoCurrent holds the matching running progress, with lists
 * that create themselves on first read.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// boss 关卡   时间 7**   击杀 6***  
/// </summary>
public class TaskInfo
{
    /// <summary>
    /// 关卡id
    /// </summary>
    public int id;
    public TaskType taskType;
    /// <summary>
    /// 击杀数量类型
    /// </summary>
    public int killNum;
    /// <summary>
    /// 时间类型
    /// </summary>
    public float time;
    public List<string> tragetId;
    public List<string> bossId;
    public float star1;
    public float star2;
    public float star3;

    /// <summary>
    /// Reads tragetId.Count, so tragetId must be assigned first.
    /// </summary>
    public override string ToString()
    {
        return "id:" + id
            + "  killNum:" + killNum
            + "   star1:" + star1
            + "   tragetIDCount:" + tragetId.Count
            + "  star2:" + star2
            + "    star3:" + star3
            + "  taskType:" + taskType
            + "   time:" + time;
    }

}

public class TaskInfoCurrent
{
    public float time;
    public int killNum;
    private List<string> _tragetId;
    /// <summary>
    /// Callers can Add without a null check. Assigning null is allowed; the next read replaces it
    /// with a new empty list.
    /// </summary>
    public List<string> tragetId
    {
        get { if(_tragetId==null)
            {
                _tragetId = new List<string>();
            }

            return _tragetId; }
        set { _tragetId = value; }
    }
    private List<string> _bossId;

    public List<string> bossId {
        get
        {
            if (_bossId == null)
                _bossId = new List<string>();
            return _bossId;
        }
        set { _bossId = value; }
    }
}
