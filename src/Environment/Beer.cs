/*
 * A moving Environmental that returns to its start position and stops when disabled, and starts
 * moving again when enabled or when the level resets.
 */
using UnityEngine;

namespace Environment
{
    public class Beer : Environmental
    {
        public float speed;
        public Vector2 target;
        public Rigidbody2D rb;

        private void Awake()
        {
            base.Awake();
            
            // The start position is recorded here so that OnDisable and OnLevelReset can move the
            // body back to it.
            startPosition = transform.position;
            target = new Vector2(transform.position.x, transform.position.y + 400);
            rb.velocity = (target - startPosition).normalized * speed;
        }
        
        /// <summary>
        /// The new keyword hides the base handlers, so each one calls base first. This keeps the
        /// object registered with the EnvironmentController only while it is enabled.
        /// </summary>
        private new void OnDisable()
        {
            base.OnDisable();
            
            rb.velocity = Vector2.zero;
            rb.position = startPosition;
            
        }

        private new void OnEnable()
        {
            base.OnEnable();
            rb.velocity = (target - startPosition).normalized * speed;
        }

        public override void OnLevelReset()
        {
            rb.velocity = Vector2.zero;
            rb.position = startPosition;
            rb.velocity = (target - startPosition).normalized * speed;
        }
    }
}
