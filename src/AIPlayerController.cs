/*
 * Drives a computer-controlled fighter that wanders, chases other players and attacks at random.
 * Start places it on a ring around the shared target and hooks a death handler that counts deaths
 * on GameStarter. Each Update, while the game state is GAME, it picks or keeps a goal point in the
 * ground plane, steers toward it, and periodically calls TryAttack. A successful attack clears the
 * goal and sets a short pause, so aiRandomDirection and aiNextStep are shared between both
 * methods.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AIPlayerController : PlayerController, IUnitTarget {
    private Vector2 aiRandomDirection;
    private float aiNextStep;
    private int randomFrameCountAttack;

    protected override void Start () {
        // Set before base.Start, which adds another 0 to 1, so this actor's multiplier ends
        // between 1.7 and 3.5.
        this.rngNumber = UnityEngine.Random.Range(1.7f, 2.5f);
        // A stamp of -1 is already below Time.time, so the first attack is not held back by the
        // cooldown.
        this.downStamp = -1;
        base.Start ();
        // Each sibling index turns the spawn point by 40 degrees around the target, so index 2
        // sits at 80 degrees, 1.25 units from it.
        var angle = 40 * transform.GetSiblingIndex ();
        var offsetDirection = new Vector3 (Mathf.Sin (angle * Mathf.Deg2Rad), 0f, Mathf.Cos (angle * Mathf.Deg2Rad)).normalized;
        transform.position = target.position + offsetDirection * 1.25f;
        transform.localScale = new Vector3 ((transform.position.x > target.position.x) ? -1 : 1, 1, 1);

        this.randomFrameCountAttack = Random.Range (2, 6);

        OnDeath += delegate () {
            transform.Find ("RIP").gameObject.SetActive (true);
            transform.Find ("Shadow").gameObject.SetActive (false);
            transform.Find ("GroundPivot").gameObject.SetActive (false);
            transform.Find ("UIGroup").gameObject.SetActive (false);
            transform.localScale = Vector3.one;

            // The ninth death counted on GameStarter switches the game to RESTART.
            BehaviourSingleton<GameStarter>.Instance.playerDied++;
            if (BehaviourSingleton<GameStarter>.Instance.playerDied == 9) {
                BehaviourSingleton<GameStarter>.Instance.ChangeState (GameStarter.GameState.RESTART);
            }
        };
    }
		
    protected override void Update()
    {
        if (BehaviourSingleton<GameStarter>.Instance.gameState == GameStarter.GameState.RESTART)
        {
            rigidBody.isKinematic = true;
            return;
        }

        if (IsDead () || BehaviourSingleton<GameStarter>.Instance.gameState != GameStarter.GameState.GAME) return;

        // Movement is blocked while the animator's current state on layer 0 matches any attack id.
        bool canMove = this.attackIds.ToList().Find(l => selfAnimator.GetCurrentAnimatorStateInfo(0).IsName(l)) == null;

        Vector3 moveDirection = Vector3.zero;

        if (this.aiNextStep > 0f)
        {
            this.aiNextStep -= Time.deltaTime;
        }

        if (this.aiNextStep <= 0f && BehaviourSingleton<GameStarter>.Instance.gameState == GameStarter.GameState.GAME)
        {
            if (this.aiRandomDirection == Vector2.zero && canMove)
            {
                // Goal selection only runs when there is no current goal and no attack animation
                // is playing.
                var elapsed = Time.time - BehaviourSingleton<GameStarter>.Instance.timeStart;
                // The wander radius shrinks from 2 toward 0.5 over the first 120 seconds; at 60
                // seconds Lerp gives 0.75, so the radius is 1.25. Lerp clamps, so it stays at 0.5
                // after that.
                this.aiRandomDirection = Random.insideUnitCircle * (2f - Mathf.Lerp(0f, 1.5f, elapsed / 120f));

                if (Random.value < 0.5f)
                {
                    var alive = this.otherPlayers.FindAll(i => !i.IsDead());

                    if (alive.Count > 0)
                    {
                        var otherPosition = alive[Random.Range(0, alive.Count)].transform.position;
                        // Half the time the goal becomes a random living opponent's x/z position
                        // instead of a point near the origin.
                        this.aiRandomDirection = new Vector2(otherPosition.x, otherPosition.z);
                    }
                }
            }

            Vector3 dir = new Vector3(this.aiRandomDirection.x, 0f, this.aiRandomDirection.y) - transform.position;
            // The ground offset is packed into x/y so that moveDirection can be fed back as (x, 0,
            // y) to AddForce.
            dir.y = dir.z;
            dir.z = 0;

            if (dir.magnitude > 0.15f)
            {
                moveDirection = dir.normalized;
            }
            else
            {
                // Within 0.15 of the goal the AI idles for 0 to 2.5 seconds and then picks a new
                // goal.
                this.aiNextStep = UnityEngine.Random.value * 2.5f;
                this.aiRandomDirection = Vector2.zero;
            }
        }
        Vector3 lookDirection = this.rigidBody.velocity;
        lookDirection.y = 0;
        lookDirection.Normalize();

        var final = transform.position + this.rigidBody.velocity.normalized * 6 * Time.fixedDeltaTime;
        final.y = 0;
        // About one frame in twenty, a projected position outside 1.5 times the zone's x scale
        // drops the goal, so a new one is chosen.
        if (Random.value < 0.05)
        {
            if (final.magnitude > BehaviourSingleton<GameStarter>.Instance.zoneTransform.transform.localScale.x * 1.5f)
            {
                this.aiRandomDirection = Vector2.zero;
            }
        }

        // Attacks are attempted every 2nd to 5th frame, fixed per actor in Start.
        if (Time.frameCount % randomFrameCountAttack == 0) this.TryAttack();

        UpdateFriction ();
        UpdateHitMaterial ();

        if (canMove) {
            selfAnimator.Play(rigidBody.velocity.magnitude > 0.1f ? "RUN" : "IDLE");
            rigidBody.AddForce(new Vector3(moveDirection.x, 0, moveDirection.y) * speed);
        }
	}

    private void TryAttack() {
        // Only colliders on layer 30 count, and this actor's own child colliders are then removed.
        Collider[] hittedObjects = Physics.OverlapSphere(transform.position, radiusEnemy, 1 << 30);
        List<Collider> infos = hittedObjects.ToList();
        infos.RemoveAll(k=>k.transform.IsChildOf(transform));

        // An attack needs the 0.25 s cooldown to have passed, a 20% roll and at least one nearby
        // collider.
        if (this.downStamp < Time.time && Random.value < .2f && infos.Count > 0) {
            this.downStamp = Time.time + .25f;

            // The collider's parent is taken as the enemy, and its side decides the attack
            // direction; the attack variant is 0, 1 or 2.
            var enemy = infos[Random.Range(0, infos.Count)].transform.parent.transform;
            bool leftSide = enemy.position.x < transform.position.x;
            this.DoAttack(leftSide, UnityEngine.Random.Range(0, 3));

            this.aiRandomDirection = Vector2.zero;
            // After attacking, the AI drops its goal and waits half a second before moving on.
            this.aiNextStep = .5f;
        }
    }
}
