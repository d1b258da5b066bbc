/*
 * Creates a queue of inactive clones of one template and repeatedly activates the next one at this
 * object's position, from a coroutine started in OnEnable. With usePredicate off, the coroutine
 * waits until a timer passes interval. With usePredicate on, it waits until the last spawned
 * object becomes inactive. In both cases it then also waits for canSpawn, which SetDomain and
 * UpdateCanSpawn control. Around each spawn it raises animate with the Open and Close hashes, in
 * one order before and reversed after, and Awake subscribes a child DecoupledAnimator to it. With
 * loop set, spawned clones go back into the queue for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class ObjectPooler : MonoBehaviour
{
    /// <summary>
    /// The key is the template's name, not the clones' names, and Awake builds the one queue stored
    /// here.
    /// </summary>
    private Dictionary<string, Queue<GameObject>> _poolDictionary;
    public int size;
    public GameObject gObj;
    public float interval;
    public float predicateDelay;
    /// <summary>
    /// Seconds accumulated in FixedUpdate since the last interval spawn or ResetTimer call.
    /// </summary>
    private float _time;
    public bool usePredicate;
    public GameObject current;
    [SerializeField] private bool canSpawn;
    public bool domainL;
    public bool domainR;
    public bool loop;
    public float animationStartOffset;
    public UnityEvent<int, int> animate;
    private int Closed;
    private int Open;
    private WaitUntil _waitUntilCanSpawn;
    private WaitUntil _waitUntilAlternativePredicate;
    private WaitForSeconds _waitForAnimationOffset;
    private WaitForSeconds _waitForPredicateDelay;
    private WaitUntil _waitUntilInterval;


    /// <summary>
    /// True once the previously spawned object has been deactivated elsewhere. After a spawn
    /// attempt on an empty queue, current is null, so this stays false.
    /// </summary>
    private bool AlternativePredicate()
    {
        if (!canSpawn)
        {
            return false;
        }

        return current != null && !current.activeSelf;
    }

    void OnDrawGizmos()
    {
    }

    private void Awake()
    {
        if (gObj == null)
        {
            return;
        }

        // Cached wait objects are reused on every loop iteration instead of allocating a new yield
        // object per spawn.
        _waitUntilCanSpawn = new WaitUntil(() => canSpawn);
        _waitForAnimationOffset = new WaitForSeconds(animationStartOffset);

        Closed = Animator.StringToHash("Close");
        Open = Animator.StringToHash("Open");

        // Subscribed only if a child animator exists; otherwise only listeners assigned in the
        // inspector respond to animate.
        var enemyAnimator = GetComponentInChildren<DecoupledAnimator>();

        if (enemyAnimator is not null)
        {
            animate.AddListener(enemyAnimator.TransitionTo);
        }

        _poolDictionary = new Dictionary<string, Queue<GameObject>>(size);

        CreatePool(gObj, size);
        // The front clone is still inactive, so in predicate mode the first spawn passes
        // AlternativePredicate at once.
        current = _poolDictionary[gObj.name].Peek();
    }

    private void OnEnable()
    {
        // Re-reads the front of the queue on each enable; if the queue is empty, current becomes
        // null.
        _poolDictionary[gObj.name].TryPeek(out current);
        if (usePredicate)
        {
            // Only one of the three WaitForSpawn loops runs. A predicateDelay above zero adds a
            // pause between the predicate passing and the spawn.
            StartCoroutine(predicateDelay > 0f
                ? WaitForSpawn(AlternativePredicate, predicateDelay)
                : WaitForSpawn(AlternativePredicate));
        }
        else
        {
            // The comparison is strict: with interval 2, the loop waits until _time exceeds 2
            // seconds.
            _waitUntilInterval = new WaitUntil(() => interval < _time);
            StartCoroutine(WaitForSpawn());
        }
    }

    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so _time grows by one step per
        // physics tick and stops while timeScale is 0.
        _time += Time.deltaTime;
    }

    private GameObject SpawnFromPool(string objectName, Vector2 pos, Quaternion rot)
    {
        if (!_poolDictionary.TryGetValue(objectName, out var curQueue))
        {
            return null;
        }

        // An empty queue turns canSpawn off, so every loop then blocks at its canSpawn wait until
        // something sets it again.
        if (curQueue.Count == 0)
        {
            canSpawn = false;
            return null;
        }

        var toSpawn = curQueue.Dequeue();

        ConfigureToSpawn(pos, rot, toSpawn);

        // Re-enqueuing at the back cycles the clones: with size 3 the order is A, B, C, A. A clone
        // that is still active is simply moved to the new position.
        if (loop)
        {
            curQueue.Enqueue(toSpawn);
        }

        return toSpawn;
    }

    private static void ConfigureToSpawn(Vector2 pos, Quaternion rot, GameObject toSpawn)
    {
        toSpawn.SetActive(true);
        toSpawn.transform.position = pos;
        toSpawn.transform.rotation = rot;
    }

    private void CreatePool(GameObject obj, int queueSize)
    {
        var curQueue = new Queue<GameObject>();

        for (var i = 0; i < queueSize; i++)
        {
            // The template is deactivated before cloning so each clone starts inactive; this also
            // leaves gObj itself inactive.
            obj.SetActive(false);
            var clone = Instantiate(obj);
            curQueue.Enqueue(clone);
        }

        // Awake has already built the dictionary, so the assignment on the next line is what
        // stores the queue.
        _poolDictionary ??= new Dictionary<string, Queue<GameObject>> { [obj.name] = curQueue };
        _poolDictionary[obj.name] = curQueue;
    }

    public void SetDomain(bool l, bool r)
    {
        domainL = l;
        domainR = r;
        UpdateCanSpawn();
    }

    /// <summary>
    /// Spawning requires both domain flags to be true.
    /// </summary>
    private void UpdateCanSpawn()
    {
        canSpawn = domainL && domainR;
    }

    public void UpdateCanSpawn(bool a)
    {
        canSpawn = a;
    }

    public void ResetTimer()
    {
        _time = 0f;
    }

    private IEnumerator WaitForSpawn()
    {
        while (true)
        {
            yield return _waitUntilInterval;
            yield return _waitUntilCanSpawn;

            // The first animate call comes animationStartOffset seconds before the object appears,
            // and the reversed call follows right after the spawn.
            animate.Invoke(Open, Closed);
            yield return _waitForAnimationOffset;

            current = SpawnFromPool(gObj.name, transform.position, Quaternion.identity);

            // Only the interval loop resets the timer; the predicate loops ignore _time.
            _time = 0f;

            animate.Invoke(Closed, Open);
        }
    }

    private IEnumerator WaitForSpawn(System.Func<bool> predicate, float delay)
    {
        _waitUntilAlternativePredicate = new WaitUntil(predicate);
        _waitForPredicateDelay = new WaitForSeconds(delay);

        while (true)
        {
            // WaitUntil polls the predicate every frame. Because canSpawn is checked again after
            // the delay, a change made during the delay is still respected.
            yield return _waitUntilAlternativePredicate;

            yield return _waitForPredicateDelay;

            yield return _waitUntilCanSpawn;


            animate.Invoke(Open, Closed);
            yield return _waitForAnimationOffset;

            current = SpawnFromPool(gObj.name, transform.position, Quaternion.identity);
            animate.Invoke(Closed, Open);
        }
    }

    private IEnumerator WaitForSpawn(System.Func<bool> predicate)
    {
        _waitUntilAlternativePredicate = new WaitUntil(predicate);

        while (true)
        {
            yield return _waitUntilAlternativePredicate;

            yield return _waitUntilCanSpawn;


            animate.Invoke(Open, Closed);
            yield return _waitForAnimationOffset;

            current = SpawnFromPool(gObj.name, transform.position, Quaternion.identity);
            animate.Invoke(Closed, Open);
        }
    }
}
