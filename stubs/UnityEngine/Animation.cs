// Stand-in for Unity's engine: Animator and Animation as plain data holders (nothing is animated).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only stores bools: no states run, so OnStateExit is never called here.
    /// </summary>
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public bool GetBool(string name) { return bools.GetValueOrDefault(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }

        internal override Component Copy()
        {
            var copy = (Animator)base.Copy();
            copy.bools = new Dictionary<string, bool>(bools);
            return copy;
        }
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animation : Behaviour
    {
        public bool Play() { return true; }
    }
}
