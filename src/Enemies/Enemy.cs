/*
 * Base for patrolling enemies. Each physics step a subclass calls Move, which steers toward the
 * current waypoint of wg, or toward overrideTransform once RegisterFoe has found a collider on the
 * Albin layer within aggroRange. Awake caches the body, contact filters, the arrival test and the
 * health listeners, and starts the periodic foe check. OnEnable resets per-life state and
 * registers the enemy with the EnemyController, and Death removes it. Hits come in through
 * ApplyDamage, which freezes movement and starts the flash and knockback coroutines; OnDisable
 * stops any that are still running.
 */
using System.Collections;
using Environment;
using Extension;
using Routines;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Enemies
{
    public abstract class Enemy : DamageableBehaviour
    {
        public WaypointGroup wg;
        
        /// <summary>
        /// Index into wg.mWaypoints of the waypoint being steered toward. OnEnable sets it to 0 and
        /// GetNextWaypoint advances it.
        /// </summary>
        private int WaypointIdx;
        
        protected Rigidbody2D _rb;
        public SpriteRenderer representation;
        protected bool _isFacingRight;
        protected float _horizontal;

        public float aggroRange;
        public float checkAlbinInterval;
        public bool isJumping;
        protected LayerMask _ground;

        /// <summary>
        /// able to set this via code to ignore the Y axis of waypoints, this is useful for stuff like the little\big fuit
        /// which CAN and WILL jump but compares the x and y of its current position to the waypoint it is moving towards
        /// this mitigates that and allows all enemies to have this functionality for states where they are 'ground bound' to
        /// traverse the entire scene by jumping when necessary e.g. move towards the player, that's it.
        /// </summary>
        public bool ignoreWaypointY;

        /// <summary>
        /// RegisterFoe sets this together with overrideTransform. Move reads it to choose between
        /// GetFoeDirection and GetWaypointDirection.
        /// </summary>
        public bool foeRegistered;

        [SerializeField] 
        public Transform overrideTransform;
        
        #region ColliderStats

        public bool canJump;

        [FormerlySerializedAs("jumpGapRight")] [FormerlySerializedAs("jumpCheck1")]
        public Collider2D jumpGap;

        [FormerlySerializedAs("jumpObstacleRight")]
        public Collider2D jumpObstacle;

        /// <summary>
        /// IsGrounded counts the ground overlaps of this collider.
        /// </summary>
        public Collider2D grounded;

        public Collider2D enemyLayerCollider;

        #endregion

        #region Coroutines

        /// <summary>
        /// These handles let OnDisable stop coroutines that are still running. Jump clears
        /// jumpRoutine itself when it finishes.
        /// </summary>
        protected Coroutine jumpRoutine;
        protected Coroutine damageRoutine;
        protected Coroutine dieRoutine;
        protected Coroutine flashRoutine;

        #endregion

        #region ContactFilters

        /// <summary>
        /// Awake builds both filters: mContactFilter2D matches only the Ground layer and
        /// albinContactFilter2D only the Albin layer.
        /// </summary>
        protected ContactFilter2D mContactFilter2D;
        protected ContactFilter2D albinContactFilter2D;

        #endregion

        #region Sounds

        [SerializeField] protected AudioSource enemyJumpSound;
        [SerializeField] protected AudioSource enemyMoveSound;
        [SerializeField] protected AudioSource enemyDeathSound;
        [SerializeField] protected AudioSource enemyHurtSound;
        [SerializeField] public AudioSource enemyHitSound;

        #endregion

        protected delegate bool TargetFunction(Vector2 pos);

        protected EnemyController ec;

        /// <summary>
        /// Receives the offset from the enemy to its target. Awake picks it once, so changing
        /// ignoreWaypointY afterwards has no effect.
        /// </summary>
        protected TargetFunction TargetReached;

        protected void Awake()
        {
            _rb = GetComponent<Rigidbody2D>();
            _ground = LayerMask.GetMask("Ground");

            if (ignoreWaypointY)
            {
                TargetReached = HasReachedTargetX;
            }
            else
            {
                TargetReached = HasReachedTarget;
            }

            enemyLayerCollider.enabled = true;
            mContactFilter2D = new ContactFilter2D
                { layerMask = _ground, useLayerMask = true };
            albinContactFilter2D = new ContactFilter2D
                { layerMask = LayerMask.GetMask("Albin"), useLayerMask = true };

            // Damage and death reach this enemy only through these two health listeners.
            health.onPlayerHurt.AddListener(ApplyDamage);
            health.onPlayerDeath.AddListener(Death);

            ec = FindFirstObjectByType<EnemyController>();

            // RegisterFoe is handed to CustomRoutines.SlowUpdate together with checkAlbinInterval,
            // so foeRegistered changes only when that routine calls it, not on every Move.
            StartCoroutine(CustomRoutines.SlowUpdate(this, RegisterFoe, checkAlbinInterval));
        }

        /// <summary>
        /// Restores hitpoints only. Position, waypoint index and active state stay as they are.
        /// </summary>
        public virtual void ResetEnemy()
        {
            health.hitpoints = health._hpMax;
        }

        /// <summary>
        /// Runs on every enable. The first time it runs after Awake, so ec is already set. It
        /// restores damage to 1 (Infuit sets it to 0 on death), full sprite opacity, zero velocity
        /// and the jump and waypoint state, then registers the enemy.
        /// </summary>
        protected void OnEnable()
        {
            grounded.enabled = true;
            enemyLayerCollider.enabled = true;
            damage = 1;
            var o = representation.color;
            o.a = 1.0f;
            representation.color = o;
            _rb.velocity = Vector2.zero;
            timeSinceHit = 0;
            isJumping = false;
            WaypointIdx = 0;
            ec.enemiesInScene.Add(this);
        }

        /// <summary>
        /// Negating the x scale mirrors the whole object, so two calls restore the original facing.
        /// </summary>
        protected void Flip()
        {
            _isFacingRight = !_isFacingRight;
            var trans = transform;
            var localScale = trans.localScale;
            localScale.x *= -1;
            trans.localScale = localScale;
        }

        protected override void Move()
        {
            if (disableMovement)
            {
                return;
            }
            // The offset is not normalized. Only its x part steers, while the full vector goes to
            // TargetReached.
            var direction = foeRegistered ? GetFoeDirection() : GetWaypointDirection();
            _horizontal = direction.normalized.x;

            // if the velocity is over the designated max speed then we clamp it back down to said max speed in the same direction
            var rbV = _rb.velocity;
            // Example: with moveSpeed 5 and velocity x 7.3, the clamp gives 5. The force added
            // next can lift it above moveSpeed again until the next call.
            rbV.x = Mathf.Clamp(rbV.x, -moveSpeed, moveSpeed);
            _rb.velocity = rbV;
            _rb.AddRelativeForce(
                new Vector2(acceleration * _horizontal, 0),
                ForceMode2D.Force);
            
            // The move sound receives whether the enemy is currently airborne.
            enemyMoveSound.HandlePlayContinousSound(!IsGrounded());
            
            // Reaching the target selects the next waypoint. While a foe is registered,
            // GetNextWaypoint just keeps the index at 0.
            if (TargetReached(direction))
            {
                GetNextWaypoint();
            }
        }

        protected bool IsGrounded()
        {
            // Only the overlap count matters: any ground contact means grounded.
            Collider2D[] results = new Collider2D[2];
            return grounded.OverlapCollider(mContactFilter2D, results) > 0;
        }

        protected virtual bool CheckJumpGap()
        {
            Collider2D[] results = new Collider2D[1];
            // True when the probe touches no ground, meaning the floor drops away ahead.
            return !(jumpGap.OverlapCollider(mContactFilter2D, results) > 0);
        }

        protected virtual bool CheckJumpObstacle()
        {
            Collider2D[] results = new Collider2D[1];
            // True when the probe touches ground, such as a wall or a step in the way.
            return jumpObstacle.OverlapCollider(mContactFilter2D, results) > 0;
        }

        protected virtual Vector2 GetWaypointDirection()
        {
            // wg must hold at least one waypoint, and WaypointIdx must be within its range.
            return (Vector2)wg.mWaypoints[WaypointIdx].position - (Vector2)transform.position;
        }

        protected virtual Vector2 GetFoeDirection()
        {
            // Depends on overrideTransform, which RegisterFoe sets whenever it sets foeRegistered
            // to true.
            return (Vector2)overrideTransform.position - (Vector2)transform.position;
        }

        /// <summary>
        /// Should jump based on the circumstances in the Update().
        /// Should probably extend WaitUntil so that isJumping can toggle.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerator Jump()
        {
            // The upward impulse is applied once. isJumping stays true until ground is touched
            // again, which keeps the canJump check in subclasses from starting another jump.
            _rb.AddRelativeForce(new Vector2(0f, jumpForce), ForceMode2D.Impulse);
            isJumping = true;
            enemyJumpSound.HandleSoundEffectPlay();
            
            yield return new WaitUntil(IsGrounded);
            
            isJumping = false;
            // Clearing the handle tells subclasses that the jump is over.
            jumpRoutine = null;
        }

        /// <summary>
        /// Checks to see if Albin is close enough, within @aggroRange, then targets this behaviour to move towards the Albin's GameObject
        /// </summary>
        protected virtual void RegisterFoe()
        {
            // The array has one slot, so only the first Albin-layer collider found becomes the
            // target.
            Collider2D[] results = { null };
            if (Physics2D.OverlapCircle(transform.position, aggroRange, albinContactFilter2D, results) > 0)
            {
                foeRegistered = true;
                overrideTransform = results[0].transform;
            }
            else
            {
                // Leaving the range clears the target, and Move falls back to the waypoints.
                foeRegistered = false;
                overrideTransform = null;
            }
        }
        
        protected virtual void OnCollisionEnter2D(Collision2D other)
        {
            // Infuit sets damage to 0 on death, so a dying enemy no longer hurts on contact.
            if (damage == 0) return;
            // Only objects with a Health component take contact damage. The enemy's own position
            // is passed as the source of the hit.
            if (!other.gameObject.TryGetComponent(out Health healthComponent)) return;
            healthComponent.TakeDamage(damage, transform.position);
            enemyHitSound.Play();
        }

        protected override IEnumerator OnDamageTaken(System.Func<bool> predicate, Vector2 hitFrom)
        {
            // Example: a hitter directly to the right gives vector2 (1, 0). With
            // knockbackMultiplier 10 the impulse is (-10, 5), pushing the enemy left and up.
            var vector2 = (hitFrom - (Vector2)transform.position).normalized;
            _rb.AddRelativeForce(new Vector2(
                    -vector2.x * knockbackMultiplier, knockbackMultiplier - 5),
                ForceMode2D.Impulse);

            // Movement stays disabled until the predicate (IsDamageable, as passed by ApplyDamage)
            // returns true.
            yield return new WaitUntil(predicate);

            disableMovement = false;
        }

        protected override void ApplyDamage(Vector2 hitFrom)
        {
            // Hits arriving while timeSinceHit is still below timeInvulnerable are ignored. Infuit
            // advances timeSinceHit in FixedUpdate.
            if (timeInvulnerable > timeSinceHit) return;

            // Velocity is zeroed and the hit timer reset before the coroutines start, so the
            // knockback impulse acts on a body at rest.
            _rb.velocity = Vector2.zero;
            timeSinceHit = 0;
            disableMovement = true;
            flashRoutine = StartCoroutine(Flash(IsDamageable, .05f, representation));
            enemyHurtSound.Play();

            // With no knockback there is nothing to wait for, so movement resumes at once while
            // the flash keeps running.
            if (knockbackMultiplier == 0)
            {
                disableMovement = false;
                return;
            }

            damageRoutine = StartCoroutine(OnDamageTaken(IsDamageable, hitFrom));
        }

        protected override void Death()
        {
            base.Death();
            // Deregistering means EnemyController.ResetEnemyHealth no longer reaches this enemy.
            ec.enemiesInScene.Remove(this);
        }

        protected virtual void GetNextWaypoint()
        {
            // With a single waypoint or an active foe, the index stays at 0.
            if (wg.mWaypoints.Count == 1 || foeRegistered)
            {
                WaypointIdx = 0;
                return;
            }
            
            // The index wraps around: with 3 waypoints it goes 0, 1, 2, 0.
            if (WaypointIdx == wg.mWaypoints.Count - 1)
            {
                WaypointIdx = 0;
                return;
            }

            WaypointIdx++;
        }
        
        protected virtual bool HasReachedTarget(Vector2 pos)
        {
            // Example: with moveSpeed 5, arrival means being within 0.05 units of the target.
            return pos.magnitude <= moveSpeed * 1e-2f;
        }

        protected virtual bool HasReachedTargetX(Vector2 pos)
        {
            // Only horizontal distance counts. With moveSpeed 5 the enemy arrives within 0.1 units
            // of x, at any height difference.
            return Mathf.Abs(pos.x) <= moveSpeed * 2e-2f;
        }

        // ReSharper disable once UnusedMember.Local :3
        private bool IgnoreReachingTarget(Vector2 pos)
        {
            // An arrival test that always fails, so an enemy using it would never advance its
            // waypoint.
            return false;
        }

        private void OnDisable()
        {
            if (jumpRoutine != null)
            {
                StopCoroutine(jumpRoutine);
            }

            if (damageRoutine != null)
            {
                StopCoroutine(damageRoutine);
            }

            if (dieRoutine != null)
            {
                StopCoroutine(dieRoutine);
            }

            if (flashRoutine != null)
            {
                StopCoroutine(flashRoutine);
            }

            // Clearing these flags means a re-enabled enemy does not start frozen or mid-jump.
            disableMovement = false;
            isJumping = false;
        }

        /// <summary>
        /// The last normalized x direction set by Move, from -1 to 1. Infuit uses it to decide when
        /// to flip.
        /// </summary>
        public float Horizontal => _horizontal;
    }
}
