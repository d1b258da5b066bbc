/*
 * An empty Animator state behaviour that inherits every callback unchanged.
 */
using UnityEngine;

namespace AlbinBehaviour
{
    public class DashBehaviour : StateMachineBehaviour
    {
    }
}
