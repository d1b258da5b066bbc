/*
 * Deals 1 damage to Albin every second while a collider stays inside its trigger. A coroutine
 * started on enter does the damage, and exit or a level reset stops it.
 */
using System.Collections;
using UnityEngine;

namespace Environment
{
    // this is just a hazard from level 005 that makes Albin drown if he does not get out fast enough.
    public class Suffocation : Environmental
    {
        public float timeUntilDamageEvent;
        private WaitForSeconds waitUntilDamageEvent;
        public Albin albin;

        private Coroutine drowning;

        public override void OnLevelReset()
        {
            StopCoroutine(drowning);
        }

        private void Awake()
        {
            base.Awake();
            
            albin = FindFirstObjectByType<Albin>();
            timeUntilDamageEvent = 1f;
            // The wait object is built once and reused every loop. Awake always sets the interval
            // to 1 second first, so changes to timeUntilDamageEvent after this line have no
            // effect.
            waitUntilDamageEvent = new WaitForSeconds(timeUntilDamageEvent);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Each enter stops the drowning started before it, so only the latest one runs.
            if (drowning != null) StopCoroutine(drowning);
            drowning = StartCoroutine(Drown());
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            StopCoroutine(drowning);
        }

        private IEnumerator Drown()
        {
            while (true)
            {
                // The wait comes before the damage, so the first hit lands one second after
                // entering.
                yield return waitUntilDamageEvent;
                albin.health.TakeDamage(1, albin.transform.position);
            }
        }
    }
}
