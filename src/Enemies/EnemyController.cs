/*
 * Holds the enemies that register themselves in Enemy.OnEnable and leave on death, and resets the
 * health of each one on request.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Enemies
{
    public class EnemyController : MonoBehaviour
    {
        public List<Enemy> enemiesInScene;

        public void ResetEnemyHealth()
        {
            foreach (var enemy in enemiesInScene)
            {
                enemy.ResetEnemy();
            }
        }
    }
}
