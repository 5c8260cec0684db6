/*
 * Controls a bat that pushes itself toward its assigned target each frame. Its first hit knocks it
 * back, plays its death animation, moves it to layer 3 and clears its target, and its death adds
 * to GameStarter's bat count. Without a target, FixedUpdate slows it down steadily.
 */
using UnityEngine;
using UnityEngine.UI;

public class BatController : BaseMovementUnit, IUnitTarget {
    [Header("BatSpecific")]
    [SerializeField] private float knockBackDistance = 3f;

    protected override void Start () {
        base.Start ();
        OnDamageDealt += (f, from) => {
            rigidBody.velocity = Vector3.zero;
            // The knock-back throws the bat opposite to its facing as an instant velocity change
            // of knockBackDistance.
            rigidBody.AddForce(transform.localScale.x > 0 ? Vector3.left * knockBackDistance : Vector3.right * knockBackDistance, ForceMode.VelocityChange);
            selfAnimator.Play("BAT_DEATH");
            gameObject.layer = 3;

            // Clears the target, so the Update steering below stops.
            SetUnitActive(false);
        };

        OnDeath += delegate () {
            BehaviourSingleton<GameStarter>.Instance.batsKilled++;
        };
    }

    protected override void Update()
    {
        base.Update();

        if (target == null) return;

        Vector3 compare = target.position - transform.position;
        compare.y = 0;
        // The bat pushes toward the target until it is within 0.25 of it on the ground plane.
        if (compare.magnitude > 0.25f) {
            Vector3 dir = (target.position - transform.position).normalized;
            this.rigidBody.AddForce(dir * speed);
        }
    }

    protected override void FixedUpdate () {
        base.FixedUpdate ();

        if (this.target == null)
        {
            // An untargeted bat slows at five times deltaTime per physics step on top of the base
            // friction.
            rigidBody.velocity = Vector3.Lerp(rigidBody.velocity, Vector3.zero, Time.deltaTime * 5f);
        }
    }
}
