/*
 * Holds Albin's tuning values as a ScriptableObject asset, created from the Scriptables/Albin menu
 * entry: attack and dash timing and cooldowns, movement, damage, invulnerability and maximum
 * health.
 */
using UnityEngine;

namespace General.Scriptables
{
    [CreateAssetMenu(fileName = "ScriptableAlbin", menuName = "Scriptables/Albin")]
    public class ScriptableAlbin : ScriptableObject
    {
        // Albin
        public float atkTime;
        public float atkCd;
        public float dashTime;
        public float dashCd;
        
        public float knockbackMultiplier;
        public float moveSpeed;
        public float jumpForce;
        public float acceleration;
        public int damage;
        public float timeInvulnerable;

        // Health
        public int maxHealth;
    }
}
