/*
 * On entering the animator state, randomly mirrors the animated object horizontally or leaves it
 * unmirrored.
 */
using UnityEngine;

public class RandomScaleDirection : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Integer Range(-2, 2) returns -2 to 1, so -2 and -1 mirror, giving even odds.
        if (UnityEngine.Random.Range(-2, 2)<0)
        {
            animator.gameObject.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            animator.gameObject.transform.localScale = new Vector3(1, 1, 1);
        }

    }
}
