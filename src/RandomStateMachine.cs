/*
 * On each entry into the state machine, sets the integer parameter to a random value from 0 to
 * animationCount - 1.
 */
using UnityEngine;

[SharedBetweenAnimators]
public class RandomStateMachine : StateMachineBehaviour
{
    [SerializeField]
    private string parameterName;
    [SerializeField]
    private int animationCount;

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        animator.SetInteger(parameterName, UnityEngine.Random.Range(0, animationCount));
    }
}
