/*
 * Sends a wave horizontally toward its waypoint, damaging anything with Health that it touches. It
 * deactivates itself on arrival. Velocity is set in Awake and again on every enable, so a reused
 * wave moves off from wherever it has been placed.
 */
using UnityEngine;

namespace Environment
{
    public class Water : MonoBehaviour
    {
        public Transform waypoint;
        public Rigidbody2D rb;
        public int damage;

        [SerializeField] private AudioSource waveSoundEffect;
        
        // this variable is public because we don't know in which direction the water spawns.
        public float speed;
        
        private void Awake()
        {
            Move();
            waveSoundEffect.Play();
        }

        
        private void Move()
        {
            var position = (Vector2)transform.position;
            var targetPosition = (Vector2)waypoint.position;
            // Only the x offset is used, so a waypoint to the left gives the direction (-1, 0)
            // regardless of height.
            var netForce = new Vector2(targetPosition.x - position.x, 0).normalized;
            rb.velocity = netForce * speed;
            
        }

        private void OnEnable()
        {
            Move();
        }

        
        
        
        
        private void FixedUpdate()
        {
            if (HasReachedTarget(waypoint.position))
            {
                Die();
            }
        }

        private void Die()
        {
            gameObject.SetActive(false);
        }

        private bool HasReachedTarget(Vector2 pos)
        {
            // The tolerance is a tenth of speed, for example 0.5 units at speed 5. Because
            // movement is horizontal only, the wave can arrive only if the waypoint's y lies
            // within this tolerance of its own.
            return Vector2.Distance(transform.position, pos) <= (speed * 0.1f);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // This is an ability that should allow us to hit each enemy with a water wave.
            if (other.gameObject.TryGetComponent<Health>(out var health))
            {
                health.TakeDamage(damage, transform.position);
            }
        }
    }
}
