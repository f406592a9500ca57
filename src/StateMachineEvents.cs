/*
 * Animator behaviour that turns state entry and exit into SendMessage calls using configured
 * method names, optionally also sent to every ancestor of the animator's object. Missing receivers
 * are ignored. It is shared between animators, so it holds only configuration.
 */
using UnityEngine;

[SharedBetweenAnimators]
public class StateMachineEvents : StateMachineBehaviour
{
    [SerializeField]
    private bool sendMessageUpwards;
    [SerializeField]
    private string onStateEnterMethod;
    [SerializeField]
    private string onStateExitMethod;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // An empty method name sends nothing; with sendMessageUpwards the message goes to the
        // animator's object and then up through its parents, once to each.
        if (!string.IsNullOrEmpty(onStateEnterMethod))
        {
            animator.SendMessage(onStateEnterMethod, SendMessageOptions.DontRequireReceiver);

            if (sendMessageUpwards && animator.transform.parent != null)
            {
                // Starting at the parent matters because SendMessageUpwards also calls the object
                // it is sent from, which already got the message above.
                animator.transform.parent.SendMessageUpwards(onStateEnterMethod, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Exit mirrors entry, using the exit method name.
        if (!string.IsNullOrEmpty(onStateExitMethod))
        {
            animator.SendMessage(onStateExitMethod, SendMessageOptions.DontRequireReceiver);

            if (sendMessageUpwards && animator.transform.parent != null)
            {
                animator.transform.parent.SendMessageUpwards(onStateExitMethod, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
