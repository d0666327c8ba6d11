// Stands in for Behavior Designer's BehaviorTree: the trees are editor assets, so AI tanks stand still.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    /// <summary>Stores the variables the scripts set; runs no tree.</summary>
    public class BehaviorTree : MonoBehaviour
    {
        readonly Dictionary<string, object> variables = new Dictionary<string, object>();

        public void SetVariableValue(string name, object value)
        {
            variables[name] = value;
        }

        /// <summary>Restarts the tree: nothing to run.</summary>
        public void Start()
        {
        }
    }
}
