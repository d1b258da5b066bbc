/*
 * Flying chaser that follows the target in overrideTransform sideways with a damped spring force.
 * A second vertical spring holds a hover gap above whatever the ray hits on the Albin layer. When
 * it is within a small x distance of the target and canAttack is set, OnAboveAlbinBefore freezes
 * it and ChooseAttack picks either a shaking dive or an arc sweep, using weights that shift after
 * each pick. Each attack gives back gravity, movement and floating when it ends, then re-arms
 * canAttack after a cooldown through SetCanAttack, which refuses once the wolf is past
 * endOfDomain. Death and ResetEnemy end in deactivation, and OnEnable rebuilds the starting state.
 */
using System.Collections;
using Extension;
using Routines;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Enemies
{
    public class BigBadWolf : Enemy
    {
        /// <summary>
        /// Animator parameter hashes are computed once, so SetBool does no string lookup on each
        /// attack.
        /// </summary>
        private static readonly int Primary = Animator.StringToHash("Primary");
        private static readonly int Secondary = Animator.StringToHash("Secondary");
       
        /// <summary>
        /// Vertical gap that CastFloatRay tries to hold between the wolf and the ray's hit point;
        /// OnEnable sets it to 3, ResetThis to 10 and passing endOfDomain to 30.
        /// </summary>
        public float minDistanceToGround;
        public float primaryAttackCooldown;
        public float liftForce;
        public float leftRightDamping;
        public float radius;
        public float upDownDamping;
        /// <summary>
        /// While true, Move returns at once and FixedUpdate skips CastFloatRay, so only the running
        /// attack drives the wolf.
        /// </summary>
        public bool chargingUp;
        private float chargeUpTime;
        /// <summary>
        /// Gate checked in Move; it is cleared when an attack starts and set again by WaitALittle
        /// or at the end of each attack.
        /// </summary>
        public bool canAttack;
        public float secondaryAttackSpeedMultiplier;
        public float secondaryAttackDuration;
        [SerializeField] private LayerMask _albinLayer;
        public float halfParabolaRange;
        public int primaryAttackWeight;
        public int secondaryAttackWeight;
        
        public Transform endOfDomain;
        public Transform startOfDomain;        
        public Transform respawnPoint;
        public Animator animator;
        
        private Coroutine currentAttack;
        [SerializeField] protected AudioSource enemyAwakeSound;


        /// <summary>
        /// Builds the ground and Albin contact filters, hooks health events to damage and death,
        /// and starts the awake delay, the domain watch and foe registration; the attack collider
        /// starts disabled and is enabled only inside ChooseAttack.
        /// </summary>
        private void Awake()
        {
            canAttack = false;
            _rb = GetComponent<Rigidbody2D>();
            _ground = LayerMask.GetMask("Ground");
            TargetReached = HasReachedTargetX;
            enemyLayerCollider.enabled = false;

            mContactFilter2D = new ContactFilter2D
            {
                layerMask = _ground,
                useLayerMask = true
            };

            albinContactFilter2D = new ContactFilter2D()
            {
                layerMask = _albinLayer,
                useLayerMask = true
            };

            ec = FindFirstObjectByType<EnemyController>();
            
            health.onPlayerHurt.AddListener(ApplyDamage);
            health.onPlayerDeath.AddListener(Death);
            enemyAwakeSound.Play();
            
            StartCoroutine(WaitALittle());
            StartCoroutine(WaitForEndOfDomain());
            StartCoroutine(CustomRoutines.SlowUpdate(this, RegisterFoe, 1f));
        }
        /// <summary>
        /// Polls each frame until the wolf's x passes endOfDomain, then lifts the hover gap far
        /// above the target and blocks attacks.
        /// </summary>
        private IEnumerator WaitForEndOfDomain()
        {
            yield return new WaitUntil(IsEndOfDomain);
            minDistanceToGround = 30;
            SetCanAttack(false);
        }
        /// <summary>
        /// Deactivating a GameObject stops its coroutines, so re-enabling moves the wolf to
        /// respawnPoint, re-registers it with the controller without a duplicate entry, resets the
        /// hover and attack flags and restarts both timing routines.
        /// </summary>
        private void OnEnable()
        {
            transform.position = respawnPoint.position;
            if(!ec.enemiesInScene.Contains(this))
                ec.enemiesInScene.Add(this);
            
            minDistanceToGround = 3;
            disableMovement = false;
            chargingUp = false;
            canAttack = false;
            enemyAwakeSound.Play();
            StartCoroutine(WaitALittle());
            StartCoroutine(WaitForEndOfDomain());
        }

        /// <summary>
        /// Attacks can be re-armed only while x is at or before endOfDomain; past it, canAttack
        /// ends false whatever value is passed.
        /// </summary>
        private void SetCanAttack(bool value)
        {
            canAttack = !IsEndOfDomain() && value;
        }
        
        /// <summary>
        /// Two-second grace after waking before the first attack may start.
        /// </summary>
        private IEnumerator WaitALittle()
        {
            yield return new WaitForSeconds(2f);
            canAttack = true;
        }
        
        private void FixedUpdate()
        {

            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this adds up physics
            // time since the last hit.
            timeSinceHit += Time.deltaTime;

            // Flips only when the sign of _horizontal disagrees with the facing; zero leaves the
            // facing as it is.
            if ((!_isFacingRight && _horizontal > 0f) || (_isFacingRight && _horizontal < 0f))
            {
                Flip();
            }
            
            if(!disableMovement)
                Move();

            if (!chargingUp)
                CastFloatRay();

        }

        public override IEnumerator Die()
        {
            yield return new WaitUntil(IsDamageable);
            
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Setting damage to zero makes OnTriggerEnter2D ignore contacts while Die waits for
        /// IsDamageable.
        /// </summary>
        protected override void Death()
        {
            base.Death();
            enemyDeathSound.HandleSoundEffectPlay();
            damage = 0;
            dieRoutine = StartCoroutine(Die());
        }

        private bool IsEndOfDomain()
        {
            return transform.position.x > endOfDomain.position.x;
        }
        
        protected override void Move()
        {

            if (chargingUp)
            {
                
                return;
            }
                
            
            // Unnormalised offset to the target; the size of its x part scales the force below.
            var foeDirection = GetFoeDirection();

            // The attack starts only on horizontal alignment within the HasReachedTargetX
            // tolerance; CastFloatRay handles the vertical distance.
            if (HasReachedTargetX(foeDirection) && canAttack)
            {
                OnAboveAlbinBefore();
                return;
            }
            
            // Only the x of the unit direction is kept; FixedUpdate uses it to decide facing.
            _horizontal = foeDirection.normalized.x;
            
            // clamp horizontal velocity
            var velocity = _rb.velocity;
            velocity.x = Mathf.Clamp(velocity.x, -moveSpeed, moveSpeed);
            _rb.velocity = velocity;
            
            // Damped spring: the pull grows with the x offset and the current x velocity is
            // subtracted. For example, acceleration 2, offset 5, velocity 3 and leftRightDamping 1
            // give 2·5 − 3·1 = 7 toward the target.
            var speed = acceleration * foeDirection.x - _rb.velocity.x * leftRightDamping;
            
            _rb.AddForce(new Vector2(speed, 0.0f));

        }
        
        /// <summary>
        /// Casts up to 50 units from the wolf toward the target on the Albin layer; if nothing is
        /// hit in range, no vertical force is added this step.
        /// </summary>
        private void CastFloatRay()
        {
            var direction = overrideTransform.position - transform.position;
            var rayCast = Physics2D.Raycast(transform.position, direction, 50f, _albinLayer);
            if(rayCast.collider)
            {

                var absFoeY = Mathf.Abs(rayCast.point.y - transform.position.y);

                // Positive when closer than minDistanceToGround, pushing up, and negative when
                // farther, pulling down. With gap target 3, a measured gap of 2, liftForce 10 and
                // no vertical velocity, the force is 10·1 = 10 upward.
                var targetPosY = minDistanceToGround - absFoeY;
                
                var speed = liftForce * targetPosY - _rb.velocity.y * upDownDamping;
                _rb.AddForce(Vector3.up * speed);
            }

        }
        /// <summary>
        /// Within 5% of moveSpeed in x counts as reached; moveSpeed 10 gives 0.5 units either side.
        /// </summary>
        protected override bool HasReachedTargetX(Vector2 pos)
        {
            return Mathf.Abs(pos.x) <= moveSpeed * 0.05f;
        }

        public override void ResetEnemy()
        {
            StartCoroutine(ResetThis());
        }

        /// <summary>
        /// Freezes movement and floating for one second, then moves to the respawn point, leaves
        /// the controller's list and deactivates; OnEnable later restores the flags and re-adds the
        /// entry.
        /// </summary>
        private IEnumerator ResetThis()
        {
            disableMovement = true;
            chargingUp = true;
            minDistanceToGround = 10;
            yield return new WaitForSeconds(1f);
                
            transform.position = respawnPoint.position;
            ec.enemiesInScene.Remove(this);
            gameObject.SetActive(false);
        }
        /// <summary>
        /// Setting canAttack, chargingUp and disableMovement together stops Move from re-triggering
        /// the attack or steering while it runs.
        /// </summary>
        private void OnAboveAlbinBefore()
        {
            _rb.velocity = Vector2.zero;
            canAttack = false;
            chargingUp = true;
            disableMovement = true;
            // ChooseAttack contains no yield, so it runs at once, adjusts the weights and hands
            // StartCoroutine the enumerator of the chosen attack.
            StartCoroutine(ChooseAttack());
        }

        /// <summary>
        /// Shakes in place, dives along the aim taken before shaking, then climbs back and returns
        /// control in stages.
        /// </summary>
        protected override IEnumerator PrimaryAttack()
        {
            
            animator.SetBool(Primary, true);
            
            var originalPos = (Vector2)transform.position;

            var waitBetweenShake = new WaitForSeconds(0.1f);
            var waitToEnableMovement = new WaitForSeconds(0.7f);
            var cooldown = new WaitForSeconds(primaryAttackCooldown);

            var rX = 0f;
            var rY = 0f;
            
            // Gravity is off during the shake and dive so impulses alone decide the path; the
            // saved scale is restored after the dive.
            var gScale = _rb.gravityScale;
            _rb.gravityScale = 0;
            
            var aim = (Vector2)overrideTransform.position - originalPos;
            
            // Even steps (0, 2, 4, 6) apply a fresh random impulse and odd steps apply the
            // opposite of the last one; the offset left after seven steps is erased by the
            // position reset below.
            for (var i = 0; i < 7; i++)
            {
                if (i % 2 == 0)
                {
                    
                    rX = Random.Range(-4f, 4f);
                    rY = Random.Range(-4f, 4f);
                    
                    var velocity = new Vector2(rX, rY);
                    
                    _rb.AddRelativeForce(velocity , ForceMode2D.Impulse);
                }
                else
                {
                    var velocity = new Vector2(rX, rY);     
                    _rb.AddRelativeForce(-velocity , ForceMode2D.Impulse);
                }

                yield return waitBetweenShake;
            }

            transform.position = originalPos;
            _rb.velocity = Vector2.zero;
            
            _rb.AddForce(aim.normalized * 20, ForceMode2D.Impulse);
            

            // Waiting one physics step lets the impulse change the velocity before the
            // downward-motion test reads it.
            yield return new WaitForFixedUpdate();
            // Ends the dive once the wolf is 0.1 below the start minus the hover gap, or once it
            // stops falling (vy > −0.01, as after an upward aim or a collision); starting at y 10
            // with gap 3, it stops at y ≤ 6.9.
            yield return new WaitUntil(() => transform.position.y <= originalPos.y - minDistanceToGround - 0.1 || _rb.velocity.y > -0.01f);
            
            _rb.velocity = Vector2.zero;
            _rb.gravityScale = gScale;

            // Four upward impulses of 2, spaced 0.2 s apart.
            yield return SlowlyAscend(2f, 4);

            // Floating resumes first; movement follows after another 0.7 s.
            chargingUp = false;
            
            yield return waitToEnableMovement;

            disableMovement = false;
            enemyLayerCollider.enabled = false;
                
            yield return cooldown;
            SetCanAttack(true);
        }

        /// <summary>
        /// Clears both attack animator flags, then applies `iterations` upward impulses of
        /// forceMultiplier at 0.2 s intervals; with a multiplier of 0 it only clears the flags and
        /// waits.
        /// </summary>
        private IEnumerator SlowlyAscend(float forceMultiplier, int iterations = 3)
        {
            animator.SetBool(Primary, false);
            animator.SetBool(Secondary, false);
            

            var wait = new WaitForSeconds(0.2f);
            
            for (var i = 0; i < iterations; i++)
            {
                _rb.AddForce(Vector2.up * forceMultiplier, ForceMode2D.Impulse);
                yield return wait;
            }
        }
        
        /// <summary>
        /// The fraction grows with elapsed time at moveSpeed·secondaryAttackSpeedMultiplier. Each
        /// step lerps from the current position, so the wolf closes faster than linearly and lands
        /// exactly on start once the fraction reaches 1; a length of 6 at 10 units/s takes 0.6 s.
        /// </summary>
        private IEnumerator GoToArcStart(Vector2 start)
        {
            var startTime = Time.time;
            var journeyLength = Vector3.Distance(transform.position, start);

            var waitFixedUpdate = new WaitForFixedUpdate();
            
            var fractionOfJourney = 0f;
            
            while(fractionOfJourney < 1)
            {
                var distCovered = (Time.time - startTime) * moveSpeed * secondaryAttackSpeedMultiplier;
                fractionOfJourney = distCovered / journeyLength;
                transform.position = Vector3.Lerp(transform.position, start, fractionOfJourney);
                yield return waitFixedUpdate;
            }
        }

        protected override IEnumerator SecondaryAttack()
        {
            yield return TraverseArc();
        }
         
        /// <summary>
        /// The int form of Random.Range excludes the upper bound, and zero or more picks the dive.
        /// Both weights then shift together, down after a dive and up after a sweep, so the window
        /// moves to favour the other attack: with −2 and 3, three of five values pick the dive;
        /// after a dive, −3 and 2 leave two of five.
        /// </summary>
        private IEnumerator ChooseAttack()
        {
            var chosenAttack = Random.Range(secondaryAttackWeight, primaryAttackWeight);
            // Both attacks disable this collider again when they finish.
            enemyLayerCollider.enabled = true;
            
            if (chosenAttack >= 0)
            {
                primaryAttackWeight--;
                secondaryAttackWeight--;
                
                return PrimaryAttack();
            }
            else
            {
                secondaryAttackWeight++;
                primaryAttackWeight++;
                return SecondaryAttack();
            }

        }
        /// <summary>
        /// Glides with gravity off to the arc's left point and follows the arc through FollowArc,
        /// then restores gravity and control.
        /// </summary>
        private IEnumerator TraverseArc()
        {

            var cooldown = new WaitForSeconds(primaryAttackCooldown);
            var gScale = _rb.gravityScale;

            _rb.gravityScale = 0;
            
            var (start, centre, right) = CreateArc();
            
            animator.SetBool(Secondary, true);
            
            yield return GoToArcStart(start);
            
            yield return transform.FollowArc(centre, halfParabolaRange, right, radius, secondaryAttackDuration);

            _rb.gravityScale = gScale;
            
            // Zero force, so this only clears the animator flags and adds a 0.4 s pause.
            yield return SlowlyAscend(0f, 2);
            
            enemyLayerCollider.enabled = false;
            
            disableMovement = false;
            chargingUp = false;
            
            // Uses the same primaryAttackCooldown as the dive.
            yield return cooldown;
            SetCanAttack(true);
        }
        
        
        /// <summary>
        /// Each call switches the hover gap between 3 and 2.8 (3 → 2.8 → 3); gaps above 4, such as
        /// those set by ResetThis or past endOfDomain, are left unchanged.
        /// </summary>
        public void SortOfHoverThingMaybe()
        {
            if (minDistanceToGround > 4)
                return;
            
            minDistanceToGround = Mathf.Approximately(minDistanceToGround, 3) ? 2.8f : 3;
        }
        private void OnDrawGizmos()
        {
        }


        /// <summary>
        /// Places a circle of the given radius with its lowest point 0.4 below the target, and
        /// returns the centre plus the two points at x ± halfParabolaRange on its lower half.
        /// </summary>
        private (Vector2 start, Vector2 centre, Vector2 right) CreateArc()
        {
            var localPos = overrideTransform.position + Vector3.down * 0.4f;

            Vector2 center = new (localPos.x, localPos.y + radius);

            // 2·halfParabolaRange/radius·0.5 reduces to halfParabolaRange/radius, so this is the
            // central angle of a chord of width 2·halfParabolaRange; it needs halfParabolaRange ≤
            // radius, since Mathf.Asin of a value above 1 gives NaN.
            var angle = (Mathf.Asin(2f * halfParabolaRange / radius * 0.5f) * 2);

            // When the range equals the radius the chord is a diameter, so both ends sit level
            // with the centre.
            if (System.Math.Abs(radius - halfParabolaRange) < 0.001f)
                return (new Vector2(center.x - halfParabolaRange, center.y), center, new Vector2(center.x + halfParabolaRange, center.y));
                 
            // Equals the square root of radius² − halfParabolaRange²; with radius 5 and range 3,
            // the ends lie 4 below the centre at (cx − 3, cy − 4) and (cx + 3, cy − 4).
            var height = radius * Mathf.Cos(angle * 0.5f);

            Vector2 leftPoint = new(center.x - halfParabolaRange, center.y - height);
            Vector2 rightPoint = new(center.x + halfParabolaRange, center.y - height);

            return (leftPoint, center, rightPoint);
        }

        protected override Vector2 GetFoeDirection()
        {
            return ((Vector2)overrideTransform.position - (Vector2)transform.position);
        }

        /// <summary>
        /// Damages any entered collider that has a Health component, passing the wolf's position as
        /// the source.
        /// </summary>
        protected void OnTriggerEnter2D(Collider2D other)
        {

            if (damage == 0)
                return;
            
            if (other.gameObject.TryGetComponent(out Health h))
            {
                h.TakeDamage(damage, transform.position);
                enemyHitSound.Play();
            }
            
        }
        
       
    }
}
