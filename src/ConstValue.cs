/*
 * Fixed world positions used by the tutorial, placed along the z axis, with the skill steps
 * shifted sideways on x.
 */
using UnityEngine;

namespace JALLATIX
{
    /// <summary>
    /// 新手引导的位置 (they match the level layout).
    /// </summary>
    public static class ConstValue
    {
        public static readonly Vector3 guidanceBornPos = new Vector3(0, 0, 0);
        public static readonly Vector3 moveTragetPos = new Vector3(0, 0, 4);
        public static readonly Vector3 enterGrassTragetPos = new Vector3(0, 0, 8);
        public static readonly Vector3 moveToAiTragetPos = new Vector3(0, 0, 12);
        /// <summary>
        /// Stands 3 units short of the AI it leads to, as moveToAiTragetPos does on the same axis.
        /// </summary>
        public static readonly Vector3 moveToSkillAiTragetPos = new Vector3(6, 0, 12);
        public static readonly Vector3 aiPos = new Vector3(0, 0, 15);
        public static readonly Vector3 aiSkillPos = new Vector3(6, 0, 15);
    }
}
