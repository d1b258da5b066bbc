/*
 * Hitpoints of Albin or an enemy. Taking damage lowers them and raises onPlayerHurt with where the hit
 * came from; at 0 or below it also raises onPlayerDeath. The owner listens to both. While the
 * DamageableBehaviour on its object is not damageable (invulnerable after a hit), a hit does nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class Health : MonoBehaviour
{
    public int hitpoints;
    public int _hpMax;

    public UnityEvent<Vector2> onPlayerHurt;
    public UnityEvent onPlayerDeath;

    private void Awake()
    {
        hitpoints = _hpMax;
    }

    public void TakeDamage(int damage, Vector2 from)
    {
        if (TryGetComponent(out DamageableBehaviour owner) && !owner.IsDamageable())
        {
            return;
        }

        hitpoints -= damage;
        onPlayerHurt.Invoke(from);

        if (hitpoints <= 0)
        {
            onPlayerDeath.Invoke();
        }
    }
}
