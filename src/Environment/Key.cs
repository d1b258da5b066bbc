/*
 * A key that, when interacted with, hides its prompt text, becomes kinematic and is parented to
 * Albin so it moves with him. Detach lets it go and pushes it upward and sideways.
 */
using UnityEngine;

namespace Environment
{
    public class Key : Consumable
    {
        [SerializeField] private Rigidbody2D rb;
        [SerializeField] private Transform albin;

        public void Detach()
        {
            var direction = transform.parent.localScale.x;
            transform.parent = null;
            rb.isKinematic = false;
            rb.AddForce(new Vector2(direction, 10f), ForceMode2D.Impulse);
        }

        public override void Interact()
        {
            this.interactText.enabled = false;
            rb.isKinematic = true;
            transform.parent = albin;
        }

        public override void Consume()
        {
        }
    }
}
