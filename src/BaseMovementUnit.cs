/*
 * Adds rigidbody movement to an actor: each frame it faces the sprite toward its horizontal
 * velocity and damps that velocity, and each physics step caps the speed at limitVelocity. The
 * rigidbody is only cached in Start, after base.Start runs.
 */
using UnityEngine;

public class BaseMovementUnit : BaseActor {
    [Header("Movement Config")]
    [SerializeField] protected float speed = 1f;
    [SerializeField] protected float limitVelocity = 10f;
    [SerializeField] private float frictionAffector = 1f;

    protected Rigidbody rigidBody;
    [SerializeField] protected Animator selfAnimator;

    protected override void Start()
    {
        base.Start();
        this.rigidBody = GetComponent<Rigidbody>();
    }

    protected override void Update()
    {
        base.Update();
        this.UpdateFriction();
    }

    public void UpdateFriction () {
        if (!Mathf.Approximately(rigidBody.velocity.x, 0)) {
            // The sprite is mirrored only when x velocity is clearly non-zero, so a stopped unit
            // keeps its last facing.
            transform.localScale = new Vector3(rigidBody.velocity.x > 0 ? 1 : -1, 1, 1);
        }

        // Velocity eases toward zero each frame by deltaTime times GameConfig.Friction times this
        // unit's affector.
        rigidBody.velocity = Vector3.Lerp(rigidBody.velocity, Vector3.zero, Time.deltaTime * (GameConfig.Friction * frictionAffector));
    }

    protected virtual void FixedUpdate () {
        if (rigidBody.velocity.magnitude > limitVelocity) {
            rigidBody.velocity = Vector3.ClampMagnitude(rigidBody.velocity, limitVelocity);
        }
    }
}
