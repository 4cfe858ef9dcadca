using UnityEngine;

public class RandomWaitTime : StateMachineBehaviour 
{
    float delayTime;
    
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Set on every entry into this state, never cleared by this behaviour.
        animator.SetBool("Play Animation", true);
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
