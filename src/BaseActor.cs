/*
 * Holds health, defence and damage for any fighting unit, and raises damage and death events.
 * Start subscribes the base handlers. A damage event changes health, flashes a hit material and
 * plays effects, then raises OnDeath at zero. UpdateHitMaterial restores the normal material once
 * the flash time has passed. Subclasses add their own handlers after calling base.Start.
 */
using UnityEngine;
using System.Linq;

public abstract class BaseActor : MonoBehaviour {
    [Header("Stats")]
    [SerializeField] protected float healthPoints;
    [SerializeField] protected float defensePoints;
    [SerializeField] protected float damage;
    [SerializeField] private Material hitMaterial;

    private float hitTimestamp;
    private Material defaultMaterial;
    public delegate void OnDamageDealtDelagete(float f, Vector3 from);
    /// <summary>
    /// Starting with an empty delegate lets the event be raised without a null check.
    /// </summary>
    public event OnDamageDealtDelagete OnDamageDealt = delegate { };
    public delegate void OnDeathDelegate();
    public event OnDeathDelegate OnDeath = delegate { };
    [HideInInspector] public bool isActive = true;

    [SerializeField] private float hitTimeDisplay = 0.1f;
    [SerializeField] private SpriteRenderer cacheSpriteRenderer;
    [SerializeField] public Transform target;
    protected float rngNumber = 1f;

    protected virtual void Start () {
        // The base of 1 becomes 1 to 2, which scales both damage and defence.
        rngNumber += Random.value * 1f;
        defaultMaterial = cacheSpriteRenderer.sharedMaterial;
        OnDeath += delegate () {
            // On death every child sphere collider is disabled and the body becomes kinematic.
            GetComponentsInChildren<SphereCollider>().ToList().ForEach(l => l.enabled = false);
            GetComponent<Rigidbody>().isKinematic = true;
        };
        OnDamageDealt += delegate (float damage, Vector3 from) {
            // The hit material stays for hitTimeDisplay seconds, 0.1 by default, after each hit.
            hitTimestamp = Time.time + hitTimeDisplay;
            // The value is added to health along with the computed defence, and health only falls
            // when the value is negative enough to outweigh that defence.
            healthPoints += damage + GetComputedDefence();
            cacheSpriteRenderer.sharedMaterial = hitMaterial;
            BehaviourSingleton<AudioManager>.Instance.PlaySfx("hit", transform.position, 0.25f);
            BehaviourSingleton<ParticleManager>.Instance.GetParticle("hit").ToList().ForEach(l => {
                l.transform.position = transform.position + Vector3.up * .075f;
                l.Emit(1);
            });
            // Death fires on every damage event that leaves health at or below zero.
            if (healthPoints <= 0) {
                OnDeath();
            }
        };
	}

    public float GetRemainingHealth() {
        // Returns health as a fraction of 300; 150 points gives 0.5.
        return healthPoints / 300f;
    }

    public float GetComputedDamage() {
        // The per-actor multiplier times base damage, with a further random factor from 0.75 to
        // 1.3.
        return rngNumber * damage * UnityEngine.Random.Range(0.75f, 1.3f);
    }

    protected float GetComputedDefence() {
        return rngNumber * defensePoints;
    }

    public bool IsDead() {
        return healthPoints <= 0f;
    }

    protected virtual void Update () {
        UpdateHitMaterial();
    }

    protected void UpdateHitMaterial() {
        // Swaps back only while the hit material is shown and its display time has passed.
        if (cacheSpriteRenderer.sharedMaterial == hitMaterial && hitTimestamp < Time.time) {
            cacheSpriteRenderer.sharedMaterial = defaultMaterial;
        }
    }

    public void DamageDealt(float value, Vector3 from) {
        // Subscribers run in the order they were added, so the base handlers go before subclass
        // ones, and then the score is updated.
        OnDamageDealt(value, from);
        BehaviourSingleton<GameStarter>.Instance.ScoreUpdated(false);
    }

    public void SetUnitTarget(Transform target)
    {
        // An inactive unit always gets a null target, whatever is passed in.
        if (!isActive)
        {
            this.target = null;
            return;
        }

        this.target = target;   
    }

    public void SetUnitActive (bool active) {
        this.target = null;
        this.isActive = false;
    }
}
