using UnityEngine;

public class RandomAnim : StateMachineBehaviour 
{
    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Integer Random.Range excludes its maximum, so the next variant is 0, 1 or 2.
        animator.SetInteger("RandomAnimation", UnityEngine.Random.Range(0, 3));
    }

}
