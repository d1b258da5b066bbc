/*
 * Enemy that runs all of its logic in FixedUpdate. Each step it advances its timers, starts a
 * projectile attack when a foe is registered and the interval has passed, faces its move
 * direction, jumps over gaps or obstacles, and then calls Move. On death it goes silent, waits for
 * the death sound to finish, then deactivates.
 */
using System.Collections;
using Extension;
using Projectiles;
using UnityEngine;

namespace Enemies
{
    public class Infuit : Enemy
    {
        public ProjectilePooler projectilePooler;
        public float attackInterval;
        private float _timeSinceAttack;
        private Coroutine _primaryAttack;
        public Transform primaryAttackTransform;

        private void FixedUpdate()
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so both timers advance
            // once per physics step.
            float deltaTime = Time.deltaTime;
            _timeSinceAttack += deltaTime;
            if (foeRegistered && _primaryAttack == null && _timeSinceAttack > attackInterval)
            {
                // The attack started is SecondaryAttack, and its handle is stored in
                // _primaryAttack. When it finishes it clears the handle and the timer, which
                // reopens this check.
                _primaryAttack = StartCoroutine(SecondaryAttack());
            }

            timeSinceHit += deltaTime;
            if (!_isFacingRight && _horizontal > 0f || _isFacingRight && _horizontal < 0f)
            {
                Flip();
            }

            // A jump needs the enemy not already jumping, grounded, facing a gap or an obstacle,
            // and able to move.
            canJump = !isJumping && IsGrounded() && (CheckJumpGap() || CheckJumpObstacle()) && !disableMovement;

            if (canJump)
            {
                // When a handle is still held, it is cleared instead of starting another jump, so
                // a new jump can start on a later step.
                jumpRoutine = jumpRoutine == null ? StartCoroutine(Jump()) : null;
            }

            Move();
        }

        protected override IEnumerator PrimaryAttack()
        {
            disableMovement = true;
            yield return new WaitForSeconds(0.5f);
            Collider2D[] results = { null };
            // Checks a 0.25-unit circle on the Albin layers, 0.5 s after movement freezes, and
            // damages the first collider found.
            if (Physics2D.OverlapCircleNonAlloc(primaryAttackTransform.position, 0.25f, results,
                    albinContactFilter2D.layerMask) > 0)
            {
                results[0].GetComponent<Health>().TakeDamage(damage, transform.position);
                enemyHitSound.Play();
            }

            disableMovement = false;
        }

        protected override IEnumerator SecondaryAttack()
        {
            disableMovement = true;
            yield return projectilePooler.WaitForSpawn();
            disableMovement = false;
            _timeSinceAttack = 0;
            _primaryAttack = null;
        }

        protected override IEnumerator OnDamageTaken(System.Func<bool> predicate, Vector2 hitFrom)
        {
            // Taking a hit delays the next attack. Example: with a timer at 2.5 and
            // timeInvulnerable 1, it drops to 1.5.
            _timeSinceAttack -= timeInvulnerable;
            var vector2 = (hitFrom - (Vector2)transform.position).normalized;
            _rb.AddRelativeForce(new Vector2(
                    -vector2.x * 15, 10),
                ForceMode2D.Impulse);

            yield return new WaitUntil(predicate);

            disableMovement = false;
        }

        protected override void Death()
        {
            base.Death();
            enemyDeathSound.HandleSoundEffectPlay();
            damage = 0;
            disableMovement = true;

            dieRoutine = StartCoroutine(Die());
        }

        public override IEnumerator Die()
        {
            var originalInvulTime = timeInvulnerable;
            // The invulnerability window is borrowed to last as long as the death clip.
            // IsDamageable then marks the moment to restore it and deactivate.
            timeInvulnerable = enemyDeathSound.clip.length;
            yield return new WaitUntil(IsDamageable);

            timeInvulnerable = originalInvulTime;
            gameObject.SetActive(false);
        }
    }
}
