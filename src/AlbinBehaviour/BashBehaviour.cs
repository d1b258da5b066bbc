/*
 * An empty Animator state behaviour that inherits every callback unchanged.
 */
using Extension;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UIElements;

namespace AlbinBehaviour
{
    public class BashBehaviour : StateMachineBehaviour
    {
    }
}
