/*
 * Ground enemy that walks, jumps over gaps and obstacles, and strikes with a delayed overlap check
 * near primaryAttackTransform. A waiting coroutine started from FixedUpdate holds until a collider
 * tagged Albin has entered its trigger and attackInterval has passed since the last strike. It
 * then runs the strike, which clears the handle so the next FixedUpdate queues another wait. On
 * death it stays invulnerable for the length of the death clip before deactivating.
 */
using System.Collections;
using Extension;
using UnityEngine;

namespace Enemies
{
    public class Dateit : Enemy
    {
        public Transform primaryAttackTransform;
        public bool canAttack;
        protected float attackInterval;
        protected float timeSinceAttack;
        protected WaitUntil attackCondition;
        protected Coroutine _primaryAttack;
        
        private void Awake()
        {
            base.Awake();
            
            // Built once and reused by every WaitForAttack run; the lambda reads the fields each
            // time it is checked.
            attackCondition =
                new WaitUntil(() => canAttack && timeSinceAttack > attackInterval);
            
        }
        private void FixedUpdate()
        {
            var dT = Time.deltaTime;
            timeSinceHit += dT;
            timeSinceAttack += dT;
            
            if ((!_isFacingRight && _horizontal > 0f) || (_isFacingRight && _horizontal < 0f))
            {
                Flip();
            }
            
            // A jump needs ground underfoot, no jump in progress, movement enabled, and a gap or
            // obstacle ahead.
            canJump = !isJumping && IsGrounded() && (CheckJumpGap() || CheckJumpObstacle()) && !disableMovement;

            if (canJump)
            {
                // ??= starts Jump only while jumpRoutine is null.
                jumpRoutine ??= StartCoroutine(Jump());
            }
            
            Move();

            // Keeps at most one waiting attack alive; PrimaryAttack clears the handle at its end.
            _primaryAttack ??= StartCoroutine(WaitForAttack());
        }

        protected override IEnumerator PrimaryAttack()
        {
            disableMovement = true;

            // Half-second wind-up with movement off; the target is checked only afterwards, so
            // leaving the 0.25 radius in time avoids the hit.
            yield return new WaitForSeconds(0.5f);

            var hit = Physics2D.OverlapCircle(primaryAttackTransform.position, 0.25f, albinContactFilter2D.layerMask);
            if (hit != null && hit.gameObject.TryGetComponent(out Health h))
            {
                
                h.TakeDamage(damage , transform.position);

                enemyHitSound.Play();
            }
            
            // Resetting the timer makes the next wait last at least attackInterval.
            timeSinceAttack = 0f;
            disableMovement = false;
            _primaryAttack = null;
        }

        private IEnumerator WaitForAttack()
        {
            yield return attackCondition;
            yield return PrimaryAttack();
        }
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Albin"))
            {
                canAttack = true;
            }
        }

        protected override IEnumerator SecondaryAttack()
        {
           return null; 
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
            // Stretches the invulnerability window to the death clip's length so the wait below
            // covers the sound, then puts back the previous value.
            var previousTimeInvulnerable = timeInvulnerable;
            timeInvulnerable = enemyDeathSound.clip.length;

            yield return new WaitUntil(IsDamageable);

            timeInvulnerable = previousTimeInvulnerable;
           gameObject.SetActive(false);
        }
        
        
    }
}
