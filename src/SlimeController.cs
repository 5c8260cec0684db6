/*
 * A slime enemy that pushes toward its target every frame. On any damage it is knocked away from
 * the attacker, plays SLIME_DEATH and is deactivated. Without a target, FixedUpdate eases its
 * velocity toward zero.
 */
using UnityEngine;

public class SlimeController : BaseMovementUnit, IUnitTarget
{
    [Header("SlimeSpecific")]
    [SerializeField]
    private float knockBackDistance = 3;

    protected override void Start()
    {
        base.Start();

        this.OnDamageDealt += (float damage, Vector3 from) => {
            this.rigidBody.velocity = Vector3.zero;
            // Knockback is along X only: an attacker on the right pushes the slime left.
            // VelocityChange applies knockBackDistance as an instant change in speed.
            this.rigidBody.AddForce((from.x - this.transform.position.x) > 0 ? Vector3.left * this.knockBackDistance : Vector3.right * this.knockBackDistance, ForceMode.VelocityChange);
            this.selfAnimator.Play ("SLIME_DEATH");
            SetUnitActive (false);
        };
    }

    protected override void Update()
    {
        base.Update();

        if(this.target == null) {
            return;
        }

        Vector3 direction = target.position - this.transform.position;
        direction.y = 0;
        // Force stops within 0.25 units of the target on the ground plane, but the push direction
        // still includes the Y difference.
        if(direction.magnitude > 0.25f) {
            Vector3 dir = (this.target.position - this.transform.position).normalized;
            this.rigidBody.AddForce (dir * this.speed);
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if(this.target == null) {
            this.rigidBody.velocity = Vector3.Lerp(this.rigidBody.velocity, Vector3.zero, Time.deltaTime * 5);
        }
    }
}
