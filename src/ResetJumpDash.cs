/*
 * A pickup that, when the object tagged Albin touches it, resets Albin's ability cooldowns, plays
 * effects and hides itself. It reappears after cooldown seconds counted in FixedUpdate.
 */
using UnityEngine;

public class ResetJumpDash : MonoBehaviour
{
    public Albin albin;
    public ParticleSystem pSys;
    public float cooldown;
    private bool consumed;
    private float timeSinceConsume;
    public SpriteRenderer sr;
    public Collider2D coll;
    [SerializeField] private AudioSource beerSoundEffect;

    private void Awake()
    {
        // Replaces any collider assigned in the inspector with the one on this object.
        coll = GetComponent<Collider2D>();
    }

    private void FixedUpdate()
    {
        if (!consumed)
        {
            return;
        }


        // With cooldown 3 and a 0.02 s fixed step, the pickup returns after about 150 steps.
        timeSinceConsume += Time.deltaTime;

        if (timeSinceConsume > cooldown)
        {
            Enable();
        }
    }

    private void Enable()
    {
        sr.enabled = true;
        consumed = false;
        timeSinceConsume = 0;
        coll.enabled = true;
    }

    private void Consume()
    {
        pSys.Play();
        sr.enabled = false;
        consumed = true;
        beerSoundEffect.Play();
        // Disabling the collider stops OnTriggerStay2D from firing again, so one touch consumes
        // the pickup only once per cooldown.
        coll.enabled = false;
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (!other.CompareTag("Albin")) return;
        albin.ResetAbilityCooldowns();
        Consume();
    }
}
