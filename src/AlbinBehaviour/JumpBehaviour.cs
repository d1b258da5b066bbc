/*
 * An Animator state behaviour whose state-enter callback only forwards to the base implementation.
 */
using UnityEngine;

namespace AlbinBehaviour
{
    public class JumpBehaviour : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
        }
    }
}
