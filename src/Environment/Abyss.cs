/*
 * Invokes the reset event when the object tagged Albin enters its trigger. At startup it turns off
 * physics collisions between the Abyss and Ground layers.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Environment
{
    public class Abyss : MonoBehaviour
    {
        public UnityEvent reset;

        private void Awake()
        {
            
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Abyss"), LayerMask.NameToLayer("Ground"));
        }
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Albin"))
            {
                reset.Invoke();
            }
        }
    }
}
