/*
 * Keeps a queue of inactive copies of gObj, keyed by its name, and spawns them at the pooler's
 * position. WaitForSpawn plays an open animation through animate, waits animationStartOffset,
 * spawns, then plays the close animation.
 */
using System.Collections;
using System.Collections.Generic;
using Projectiles;
using UnityEngine;
using UnityEngine.Events;

namespace Enemies
{
    public class ProjectilePooler : MonoBehaviour
    {
        private Dictionary<string, Queue<Projectile>> _poolDictionary;
        public int size;
        public Projectile gObj;
        public Projectile current;
        public bool loop;
        public float animationStartOffset;
        public UnityEvent<int, int> animate;

        /// <summary>
        /// Animator hashes of "Close" and "Open", passed to animate in WaitForSpawn.
        /// </summary>
        private int Closed;
        private int Open;

        private WaitForSeconds _waitForAnimationOffset;

        void OnDrawGizmos()
        {
        }

        private void Awake()
        {
            // Without gObj, Awake builds no pool.
            if (gObj == null)
            {
                return;
            }

            _waitForAnimationOffset = new WaitForSeconds(animationStartOffset);
            Closed = Animator.StringToHash("Close");
            Open = Animator.StringToHash("Open");
            DecoupledAnimator da = GetComponentInChildren<DecoupledAnimator>();
            if (da != null)
            {
                // A DecoupledAnimator in the children receives every animate call.
                animate.AddListener(da.TransitionTo);
            }
            
            _poolDictionary = new Dictionary<string, Queue<Projectile>>(size);
            CreatePool(gObj, size);
            // current starts as the projectile at the front of the queue.
            current = _poolDictionary[gObj.name].Peek();
        }

        private void OnEnable()
        {
            _poolDictionary[gObj.name].TryPeek(out current);
        }

        private Projectile SpawnFromPool(string objectName, Vector2 pos, Quaternion rot)
        {
            if (!_poolDictionary.TryGetValue(objectName, out var queue))
            {
                // An unknown name or an empty queue yields null, and no projectile is spawned.
                return null;
            }

            if (queue.Count == 0)
            {
                return null;
            }

            var toSpawn = queue.Dequeue();
            ConfigureToSpawn(pos, rot, toSpawn);
            if (loop)
            {
                // With loop, the spawned projectile goes back to the end of the queue, so the
                // copies are reused round-robin. Without it, each copy spawns only once.
                queue.Enqueue(toSpawn);
            }

            return toSpawn;
        }

        private static void ConfigureToSpawn(Vector2 pos, Quaternion rot, Projectile toSpawn)
        {
            toSpawn.gameObject.SetActive(true);
            toSpawn.transform.position = pos;
            toSpawn.transform.rotation = rot;
        }

        private void CreatePool(Projectile obj, int queueSize)
        {
            Queue<Projectile> queue = new Queue<Projectile>();
            for (var i = 0; i < queueSize; i++)
            {
                // Deactivating the source before each Instantiate makes every copy start inactive;
                // the source itself is left inactive too.
                obj.gameObject.SetActive(false);
                var inst = Instantiate(obj);
                queue.Enqueue(inst);
            }

            _poolDictionary ??= new Dictionary<string, Queue<Projectile>>
            {
                { obj.name, queue }
            };
            
            // Replaces any existing queue under the same name with this new one.
            _poolDictionary[obj.name] = queue;
        }

        public IEnumerator WaitForSpawn()
        {
            // Calls animate with (Open, Closed) before the delay and (Closed, Open) after
            // spawning. Infuit holds its movement frozen for this whole sequence.
            animate.Invoke(Open, Closed);
            yield return _waitForAnimationOffset;
            current = SpawnFromPool(gObj.name, transform.position, Quaternion.identity);
            animate.Invoke(Closed, Open);
        }
    }
}
