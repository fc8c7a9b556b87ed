/*
 * When an animator state exits while the animator's IsOpen bool is false, deactivates the
 * animator's GameObject.
 */
using UnityEngine;

public class StateMachineUI : StateMachineBehaviour {

	 override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!animator.GetBool("IsOpen"))
        {
            animator.gameObject.SetActive(false);
        }
    }

}
