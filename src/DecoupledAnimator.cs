/*
 * Lets a pooler drive an animator on another object: TransitionTo turns the "from" state's bool off and the
 * "to" state's bool on.
 */
using UnityEngine;

public class DecoupledAnimator : MonoBehaviour
{
    public Animator animator;

    public void TransitionTo(int to, int from)
    {
        animator.SetBool(from, false);
        animator.SetBool(to, true);
    }
}
