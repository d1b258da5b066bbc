/*
 * Base for everything that moves and can be hurt: Albin and the enemies. It holds the Health, the damage
 * dealt, the invulnerable time after a hit and the knockback, and the flash shown while invulnerable.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class DamageableBehaviour : MovableBehaviour
{
    public Health health;
    public int damage;
    public float timeInvulnerable;
    public float knockbackMultiplier;
    public float timeSinceHit;
    public bool disableMovement;

    public bool IsDamageable()
    {
        return timeSinceHit > timeInvulnerable;
    }

    // Blinks the sprite's alpha every interval until the predicate holds, then leaves it opaque.
    protected IEnumerator Flash(Func<bool> until, float interval, SpriteRenderer sprite)
    {
        var wait = new WaitForSeconds(interval);
        var color = sprite.color;

        while (!until())
        {
            color.a = color.a < 1f ? 1f : 0.2f;
            sprite.color = color;
            yield return wait;
        }

        color.a = 1f;
        sprite.color = color;
    }

    protected abstract void ApplyDamage(Vector2 hitFrom);

    protected abstract IEnumerator OnDamageTaken(Func<bool> predicate, Vector2 hitFrom);

    protected virtual IEnumerator PrimaryAttack()
    {
        yield break;
    }

    protected virtual IEnumerator SecondaryAttack()
    {
        yield break;
    }

    public virtual IEnumerator Die()
    {
        yield break;
    }

    protected virtual void Death()
    {
        disableMovement = true;
    }
}
