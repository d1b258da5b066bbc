/*
 * Ground enemy that walks, jumps over gaps and obstacles, and attacks whenever a foe is registered
 * and the Albin layer overlaps a 0.25 circle at primaryAttackTransform. The strike waits 0.5 s
 * with movement off and checks the same circle again before dealing damage. On death it zeroes
 * damage and deactivates once IsDamageable returns true.
 */
using System.Collections;
using Extension;
using UnityEngine;

namespace Enemies
{
    public class Ekonom : Enemy
    {

        public Transform primaryAttackTransform;
        private Coroutine _primaryAttack;
        
        private void FixedUpdate()
        {

            timeSinceHit += Time.deltaTime;

            if ((!_isFacingRight && _horizontal > 0f) || (_isFacingRight && _horizontal < 0f))
            {
                Flip();
            }

            canJump = !isJumping && IsGrounded() && (CheckJumpGap() || CheckJumpObstacle()) && !disableMovement;

            if (canJump)
            {
                jumpRoutine ??= StartCoroutine(Jump());
            }

            // The handle is null only between strikes, so overlapping strikes cannot start.
            if (foeRegistered && _primaryAttack == null &&
                Physics2D.OverlapCircle(primaryAttackTransform.position, 0.25f, albinContactFilter2D.layerMask) != null)
            {
                _primaryAttack = StartCoroutine(PrimaryAttack());
            }

            Move();

        }
        
        protected override IEnumerator PrimaryAttack()
        {

            disableMovement = true;
            
            yield return new WaitForSeconds(0.5f);

            // Checked again after the wind-up, so a target that has left the circle takes no
            // damage.
            var hit = Physics2D.OverlapCircle(primaryAttackTransform.position, 0.25f, albinContactFilter2D.layerMask);
            if (hit != null && hit.gameObject.TryGetComponent(out Health h))
            {
                
                h.TakeDamage(damage , transform.position);

                enemyHitSound.Play();
            }
            

            disableMovement = false;
            _primaryAttack = null;
        }

        public override IEnumerator Die()
        {
            yield return new WaitUntil(IsDamageable);

            gameObject.SetActive(false);
        }

        protected override void Death()
        {
            base.Death();
            enemyDeathSound.HandleSoundEffectPlay();
            damage = 0;   
            dieRoutine = StartCoroutine(Die());

        }
        

    }
}
