/*
 * Drives a pooled enemy projectile. Each time the object is enabled, it turns its collider and
 * sprite back on and, if the parent enemy has an override transform, pushes itself toward that
 * point. Its first trigger contact stops it, disables the collider and plays the particle effect.
 * When damage is nonzero, that contact also damages any Health it touched and starts ResetThis. A
 * timer in FixedUpdate starts ResetThis after timeToLive seconds, which hides the sprite and
 * deactivates the object once the particles stop.
 */
using System.Collections;
using Enemies;
using Extension;
using UnityEngine;

namespace Projectiles
{
    public class Projectile : MonoBehaviour
    {
        public Enemy parent;
        public int damage;
        public float range;
        public Rigidbody2D rb;
        public ParticleSystem ps;
        public float timeToLive;
        public float projectileSpeed;
        public float projectileForce;
        private float time;
        public SpriteRenderer representation;
        public CircleCollider2D collider;


        private void Awake()
        {
            representation.enabled = true;
            collider.enabled = true;
            time = 0;
        }

        // update the parameters every time the projectile is summoned
        private void OnEnable()
        {
            collider.enabled = true;
            representation.enabled = true;
            if (parent.overrideTransform != null)
            {
                SeekTarget(parent.overrideTransform.position);
            }
        }
        
        

        private void SeekTarget(Vector2 shootDirection)
        {
            // The direction runs from the parent enemy, not from the projectile, so the push
            // follows the line from the enemy to the target.
            var direction = shootDirection - (Vector2)parent.transform.position;
            var currVelocity = rb.velocity;
            
            // Only the horizontal speed is clamped, to the range -projectileSpeed to
            // projectileSpeed, before the force is added.
            currVelocity.x = Mathf.Clamp(currVelocity.x, -projectileSpeed, projectileSpeed);
            rb.velocity = currVelocity;
            rb.AddRelativeForce(direction.normalized * projectileForce, ForceMode2D.Force);

        }

        // Play the hit animation
        private void Hit(Collider2D col)
        {
            rb.velocity = Vector2.zero;
            collider.enabled = false;
            ps.Play();

            // With zero damage, nothing is damaged and no reset starts from the hit, so only the
            // timeout deactivates the object.
            if (damage == 0)
            {
                return;
            }

            if (col.gameObject.TryGetComponent<Health>(out var health))
            {
                health.TakeDamage(damage, transform.position);
                parent.enemyHitSound.HandleSoundEffectPlay();
            }

            StartCoroutine(ResetThis());
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            Hit(other);
        }

        // If the projectile is out of range and for some reason has not hit a collider.
        private void FixedUpdate()
        {
            CheckIfOutsideRange();
        }

        private void CheckIfOutsideRange()
        {
            // In FixedUpdate, Time.deltaTime is the fixed step, so time counts seconds since the
            // last reset.
            time += Time.deltaTime;

            // ResetThis sets time to zero at once, so this check does not start it again on the
            // next steps.
            if (timeToLive < time)
            {
                StartCoroutine(ResetThis());
            }
        }

        // give every projectile some time to reset itself.
        protected virtual IEnumerator ResetThis()
        {
            time = 0;
            representation.enabled = false;
            // Waiting for the particles lets the hit effect finish before the object is pooled.
            yield return new WaitUntil(() => !ps.isPlaying);
            gameObject.SetActive(false);
        }
    }
}
