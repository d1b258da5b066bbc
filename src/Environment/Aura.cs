/*
 * Sets the Rigidbody2D drag of enemies and Albin to 10 while they are inside its trigger, slowing
 * them. On exit it sets the drag to 0, overwriting any earlier value.
 */
using UnityEngine;

namespace Environment
{
    public class Aura : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Enemy") || other.CompareTag("Albin"))
            {
                other.GetComponent<Rigidbody2D>().drag = 10;
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.CompareTag("Enemy") || other.CompareTag("Albin"))
            {
                other.GetComponent<Rigidbody2D>().drag = 0;
            }
        }
    }
}
