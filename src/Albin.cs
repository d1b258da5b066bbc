/*
 * Albin, the player. The arrow keys (or A and D) move him, Space jumps while he stands on ground and once in
 * the air after a beer refill, LeftShift dashes, X bashes the enemy in reach of his attack point and E
 * interacts with what he stands in. His stats come from a ScriptableAlbin. A hit knocks him back and makes him
 * flash while he is invulnerable; out of hitpoints he starts again where he stood at start.
 */
using System;
using System.Collections;
using General.Scriptables;
using UnityEngine;

public class Albin : DamageableBehaviour
{
    [SerializeField] private ScriptableAlbin albinStats;
    public SpriteRenderer representation;
    public Transform primaryAttackTransform;
    public Transform groundCheck;

    private Rigidbody2D _rb;
    private LayerMask _ground;
    private LayerMask _enemies;
    private Vector3 _startPosition;
    private float _horizontal;
    private float _timeSinceDash;
    private float _timeSinceAttack;
    private bool _extraJump;
    private InteractableBase _interactable;

    private void Awake()
    {
        _rb = GetComponent<Rigidbody2D>();
        _ground = LayerMask.GetMask("Ground");
        _enemies = LayerMask.GetMask("Enemy");
        _startPosition = transform.position;

        moveSpeed = albinStats.moveSpeed;
        jumpForce = albinStats.jumpForce;
        acceleration = albinStats.acceleration;
        damage = albinStats.damage;
        timeInvulnerable = albinStats.timeInvulnerable;
        knockbackMultiplier = albinStats.knockbackMultiplier;
        health._hpMax = albinStats.maxHealth;
        health.hitpoints = albinStats.maxHealth;

        health.onPlayerHurt.AddListener(ApplyDamage);
        health.onPlayerDeath.AddListener(Death);
        _timeSinceDash = albinStats.dashCd;
        _timeSinceAttack = albinStats.atkCd;
    }

    private void Update()
    {
        _horizontal = (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D) ? 1f : 0f)
                      - (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A) ? 1f : 0f);

        if (disableMovement)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Space) && (_extraJump || IsGrounded()))
        {
            StartCoroutine(Jump());
        }

        if (Input.GetKeyDown(KeyCode.LeftShift) && _timeSinceDash >= albinStats.dashCd)
        {
            StartCoroutine(Dash());
        }

        if (Input.GetKeyDown(KeyCode.X) && _timeSinceAttack >= albinStats.atkCd)
        {
            StartCoroutine(PrimaryAttack());
        }

        if (Input.GetKeyDown(KeyCode.E) && _interactable != null)
        {
            _interactable.Interact();
        }
    }

    private void FixedUpdate()
    {
        var dT = Time.deltaTime;
        timeSinceHit += dT;
        _timeSinceDash += dT;
        _timeSinceAttack += dT;

        if (!disableMovement)
        {
            Move();
        }
    }

    protected override void Move()
    {
        if (_horizontal != 0f && Mathf.Sign(_horizontal) != Mathf.Sign(transform.localScale.x))
        {
            var localScale = transform.localScale;
            localScale.x *= -1;
            transform.localScale = localScale;
        }

        // Without input he stops on the ground and keeps his way in the air; his speed is clamped to
        // moveSpeed before he is pushed on.
        var velocity = _rb.velocity;
        velocity.x = _horizontal == 0f && IsGrounded() ? 0f : Mathf.Clamp(velocity.x, -moveSpeed, moveSpeed);
        _rb.velocity = velocity;
        _rb.AddForce(new Vector2(acceleration * _horizontal, 0f));
    }

    private bool IsGrounded()
    {
        return Physics2D.OverlapCircle(groundCheck.position, 0.1f, _ground) != null;
    }

    protected override IEnumerator Jump()
    {
        _extraJump = false;
        _rb.velocity = new Vector2(_rb.velocity.x, 0f);
        _rb.AddForce(new Vector2(0f, jumpForce), ForceMode2D.Impulse);

        yield return new WaitUntil(IsGrounded);
    }

    private IEnumerator Dash()
    {
        _timeSinceDash = 0f;
        disableMovement = true;
        var gravityScale = _rb.gravityScale;
        _rb.gravityScale = 0f;
        _rb.velocity = new Vector2(2f * moveSpeed * Mathf.Sign(transform.localScale.x), 0f);

        yield return new WaitForSeconds(albinStats.dashTime);

        _rb.gravityScale = gravityScale;
        disableMovement = false;
    }

    protected override IEnumerator PrimaryAttack()
    {
        _timeSinceAttack = 0f;
        disableMovement = true;
        _rb.velocity = new Vector2(0f, _rb.velocity.y);

        yield return new WaitForSeconds(albinStats.atkTime);

        var hit = Physics2D.OverlapCircle(primaryAttackTransform.position, 0.25f, _enemies);
        if (hit != null && hit.gameObject.TryGetComponent(out Health h))
        {
            h.TakeDamage(damage, transform.position);
        }

        disableMovement = false;
    }

    public void ResetAbilityCooldowns()
    {
        _extraJump = true;
        _timeSinceDash = albinStats.dashCd;
        _timeSinceAttack = albinStats.atkCd;
    }

    protected override void ApplyDamage(Vector2 hitFrom)
    {
        if (!IsDamageable())
        {
            return;
        }

        timeSinceHit = 0f;
        disableMovement = true;
        _rb.velocity = Vector2.zero;
        StartCoroutine(Flash(IsDamageable, .05f, representation));
        StartCoroutine(OnDamageTaken(IsDamageable, hitFrom));
    }

    protected override IEnumerator OnDamageTaken(Func<bool> predicate, Vector2 hitFrom)
    {
        var away = ((Vector2)transform.position - hitFrom).normalized;
        _rb.AddForce(new Vector2(away.x, 1f) * knockbackMultiplier, ForceMode2D.Impulse);

        yield return new WaitUntil(predicate);

        disableMovement = false;
    }

    protected override void Death()
    {
        Respawn();
    }

    // Back where he stood at start, at rest and at full hitpoints; the abyss's reset calls this too.
    public void Respawn()
    {
        transform.position = _startPosition;
        _rb.velocity = Vector2.zero;
        health.hitpoints = health._hpMax;
    }

    public string SaveToJson()
    {
        return JsonUtility.ToJson(this);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.TryGetComponent(out InteractableBase interactable))
        {
            _interactable = interactable;
        }
    }

    private void OnTriggerStay2D(Collider2D other) => OnTriggerEnter2D(other);

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.TryGetComponent(out InteractableBase interactable) && interactable == _interactable)
        {
            _interactable = null;
        }
    }
}
