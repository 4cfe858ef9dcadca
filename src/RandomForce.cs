using UnityEngine;

/// <summary>
/// Attached to an animator state; neither callback changes the animator or its object.
/// </summary>
public class RandomForce : StateMachineBehaviour 
{
    Vector2 newForce;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
     
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    
    }

}
