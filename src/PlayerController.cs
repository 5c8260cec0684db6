/*
 * A player character driven by mouse or touch: a press shows an on-screen joystick and dragging
 * sets the move direction, while a short tap throws a punch toward the tapped side. Update runs
 * TryAttack, then the base update, and applies movement force and run/idle animation only while no
 * attack animation is playing. The class also counts punches and kills, lights aura particles as
 * rngNumber passes 3 and 4, spawns floating damage numbers, and collects coins on trigger contact.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : BaseMovementUnit
{
    [SerializeField]
    protected GameObject hitCollider;
    public Color playerColor;
    public float playerScore;
    public int punches = 0;
    public int landed = 0;
    public int killCount = 0;
    public string playerName;
    public CameraController gameCamera;
    [Header("PlayerSpecific")]
    [SerializeField]
    protected float radiusEnemy = 1;
    [SerializeField]
    private List<GameObject> hitDamageDisplayPool = null;
    protected string[] attackIds = new string[]{"ATTACK1","ATTACK2", "ATTACK3"};
    protected List<PlayerController> otherPlayers;
    protected Vector3 downOrigin = Vector3.zero;
    /// <summary>
    /// float.MaxValue means no tap is pending. TryAttack sets this on press and resets it after a
    /// tap fires.
    /// </summary>
    protected float downStamp = float.MaxValue;
    /// <summary>
    /// The time of the last run-dust emission, used to space puffs at least 0.35 seconds apart.
    /// </summary>
    private float dustTS;

    protected override void Start ()
    {
        base.Start();
        // This holds every PlayerController present at Start except this one; players spawned
        // later are not included.
        this.otherPlayers = FindObjectsOfType<PlayerController>().ToList<PlayerController>();
        this.otherPlayers.Remove(this);

        // AI players return here, so only the human player gets the death handler, which shows
        // RIP, hides the UI and sets the game state to RESTART.
        if(this is AIPlayerController) {
            return;
        }

        this.OnDeath += () => {
            this.transform.Find ("RIP").gameObject.SetActive (true);
            this.transform.Find ("Shadow").gameObject.SetActive (false);
            this.transform.Find ("GroundPivot").gameObject.SetActive (false);
            this.transform.localScale = Vector3.one;

            this.transform.Find ("UIGroup").gameObject.SetActive (false);
            GameStarter.Instance.ChangeState(GameStarter.GameState.RESTART);
        };
    }

	protected override void Update ()
    {
        if (Input.GetKeyDown (KeyCode.P)) {
            BoostPlayerAds();
        }

        // The motion is in screen space, and below its x and y become world X and Z.
        Vector3 motion = MobileUpdate();

        this.TryAttack();
        base.Update();

        // Movement, run/idle animation and dust apply only when the current animator state is not
        // one of attackIds, so punches lock movement.
        if(attackIds.ToList().Find((string l) => {return this.selfAnimator.GetCurrentAnimatorStateInfo(0).IsName(l); }) == null) {
            if(this.selfAnimator.GetCurrentAnimatorStateInfo(0).IsName("RUN")) {
                // Dust appears only when moving mostly sideways (|vx| at least |vz|) and faster
                // than 0.1. The particle scale is the player's scale with X mirrored.
                if(Mathf.Abs(this.rigidBody.velocity.x) >= Mathf.Abs(this.rigidBody.velocity.z)) {
                    if(this.rigidBody.velocity.magnitude > 0.1f && this.dustTS + 0.35f < Time.time) {
                        BehaviourSingleton<ParticleManager>.Instance.GetParticle("rundust").ToList().ForEach((ParticleSystem l) => {
                            this.dustTS = Time.time;
                            Vector3 scale = this.transform.localScale;
                            scale.x *= -1;
                            l.transform.localScale = scale;                            
                            l.transform.position = this.transform.Find("GroundPivot").position;
                            l.Emit(1);
                        });                        
                    }
                }
            }
            this.selfAnimator.Play(this.rigidBody.velocity.magnitude > 0.1f ? "RUN" : "IDLE");
            // Holding Left Shift multiplies the force by 50.
            float movementFactor = Input.GetKey(KeyCode.LeftShift) ? this.speed * 50 : this.speed;
            this.rigidBody.AddForce(new Vector3(motion.x,0,motion.y) * movementFactor);
        }
	}

    private Vector3 StandaloneUpdate () {
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");
        return new Vector3(horizontal, vertical, 0);
    }    

    /// <summary>
    /// Returns the drag from the press point. A drag under 3.5% of screen height counts as no
    /// motion; otherwise it is normalised. On a 1080-pixel-high screen, a drag under 37.8 pixels
    /// gives zero.
    /// </summary>
    private Vector3 MobileUpdate () {
        Vector3 motion = Vector3.zero;
        if(Input.GetMouseButtonDown(0)) {
            this.downOrigin = Input.mousePosition;
            BehaviourSingleton<UIJoystick>.Instance.Show(true, new Vector2(Input.mousePosition.x, Input.mousePosition.y));
        }

        if (Input.GetMouseButton (0)) {
            motion = Input.mousePosition - this.downOrigin;
            BehaviourSingleton<UIJoystick>.Instance.SetRotation (motion.normalized);
            BehaviourSingleton<UIJoystick>.Instance.UpdateJoystick (motion.magnitude);
        } else {
            this.downOrigin = Vector3.zero;
            BehaviourSingleton<UIJoystick>.Instance.Show(false, Vector2.zero);
        }

        if(motion.magnitude < Screen.height * 0.035f){
            motion = Vector3.zero;
        }else {
            motion.Normalize();
        }
        return motion;
    }
    
    /// <summary>
    /// Stops the body, faces left by flipping X scale, and plays the attack after the one now
    /// playing. With no punch playing and index -1, index becomes 0 and ATTACK1 plays. During
    /// ATTACK3, 2 becomes 3 and wraps to 0. Playing at time 0 restarts the clip even in the same
    /// state.
    /// </summary>
    protected void DoAttack(bool left, int index = -1) {
        this.rigidBody.velocity = Vector3.zero;
        this.transform.localScale = new Vector3(left ? -1 : 1, 1, 1);
        string animName = attackIds.ToList().Find((string l) => {return this.selfAnimator.GetCurrentAnimatorStateInfo(0).IsName(l); });
        if(animName != null && index == -1) {
            index = attackIds.ToList().IndexOf(animName);
        }
        index++;
        index %= this.attackIds.Length;
        this.selfAnimator.Play(this.attackIds[index], 0, 0);
        // Every punch plays the miss sound and counts as an attempt in punches.
        BehaviourSingleton<AudioManager>.Instance.PlaySfx("miss", this.transform.position + this.transform.right * 0.10f, 0.325f);
        this.punches++;
    }

    /// <summary>
    /// A tap is a release within 0.2 seconds of the press, and a longer hold fires no attack. The
    /// punch faces left when the pointer is left of the player's screen position.
    /// </summary>
    private void TryAttack () {
        if(Input.GetMouseButtonDown(0)) {
            this.downStamp = Time.time;
        }

        if(!Input.GetMouseButton(0) && !Mathf.Approximately(downStamp, float.MaxValue) && this.downStamp + 0.2f > Time.time) {
            Vector3 screenPosition = Camera.main.WorldToScreenPoint (this.transform.position);
            this.DoAttack(left: screenPosition.x > Input.mousePosition.x, index: -1);
            this.downStamp = float.MaxValue;
        }
    }

    /// <summary>
    /// Adds 3 to rngNumber and lights aura emission. Above 4, Lv3 turns on and Lv2 off; above 3,
    /// only Lv2 turns on. Starting from 1.5 the value becomes 4.5, which lights Lv3 and dims Lv2.
    /// </summary>
    public void BoostPlayerAds() {
        this.rngNumber += 3;
        if(this.rngNumber > 4) {
            Transform auraTransform = this.transform.Find("GroundPivot/Aura/Lv3").transform;
            List<ParticleSystem> particles = auraTransform.GetComponentsInChildren<ParticleSystem>().ToList();
            for (int i = 0; i < particles.Count; i++) {
                ParticleSystem.EmissionModule emission = particles[i].emission;    
                emission.enabled = true;       
            }
            auraTransform = this.transform.Find("GroundPivot/Aura/Lv2").transform;
            particles = auraTransform.GetComponentsInChildren<ParticleSystem>().ToList();
            for (int i = 0; i < particles.Count; i++) {
                ParticleSystem.EmissionModule emission = particles[i].emission;    
                emission.enabled = false;       
            }
        }else if(this.rngNumber > 3) { 
            Transform auraTransform = this.transform.Find("GroundPivot/Aura/Lv2").transform;
            List<ParticleSystem> particles = auraTransform.GetComponentsInChildren<ParticleSystem>().ToList();
            for (int i = 0; i < particles.Count; i++) {
                ParticleSystem.EmissionModule emission = particles[i].emission;    
                emission.enabled = true;       
            }
        }
    }

    /// <summary>
    /// Adds a random amount from 0 to 0.2 and changes the aura only when this call crosses 3 or 4,
    /// checked against the old value. For example, going from 3.95 to 4.05 turns Lv3 on and Lv2
    /// off.
    /// </summary>
    public void UpdateRage () {
        float old = this.rngNumber;
        this.rngNumber += Random.value * 0.2f;
        if(this.rngNumber > 4 && old < 4) {
            Transform auraTransform = this.transform.Find("GroundPivot/Aura/Lv3").transform;
            List<ParticleSystem> particles = auraTransform.GetComponentsInChildren<ParticleSystem>().ToList();
            for (int i = 0; i < particles.Count; i++) {
                ParticleSystem.EmissionModule emission = particles[i].emission;    
                emission.enabled = true;       
            }
            auraTransform = this.transform.Find("GroundPivot/Aura/Lv2").transform;
            particles = auraTransform.GetComponentsInChildren<ParticleSystem>().ToList();
            for (int i = 0; i < particles.Count; i++) {
                ParticleSystem.EmissionModule emission = particles[i].emission;    
                emission.enabled = false;       
            }
        }else if(this.rngNumber > 3 && old < 3) { 
            Transform auraTransform = this.transform.Find("GroundPivot/Aura/Lv2").transform;
            List<ParticleSystem> particles = auraTransform.GetComponentsInChildren<ParticleSystem>().ToList();
            for (int i = 0; i < particles.Count; i++) {
                ParticleSystem.EmissionModule emission = particles[i].emission;    
                emission.enabled = true;       
            }
        }
    }

    public void Hit() {
        this.gameCamera.Shake();
    }

    public void KilledOpponent() {
        this.killCount++;
    }

    /// <summary>
    /// Moves the first pool entry to the end and clones it under the same parent; the clone is
    /// later destroyed, not pooled. Positive numbers are offset by 3.5 to 6.5% of screen width
    /// toward the facing side; other numbers turn red.
    /// </summary>
    public void ShowDamgeText(Vector3 spawn, float damage, bool positive = true) {
        if(hitDamageDisplayPool == null) {
            return;
        }
        GameObject template = this.hitDamageDisplayPool[0];
        this.hitDamageDisplayPool.Remove(template);
        this.hitDamageDisplayPool.Add(template);
        GameObject clone = GameObject.Instantiate<GameObject>(template.gameObject, template.gameObject.transform.parent);
        clone.GetComponent<TextMeshProUGUI>().text = ((int) damage).ToString();
        if(positive) {
            float randomizedOffset = Random.Range(Screen.width * 0.035f, Screen.width * 0.065f);
            clone.GetComponent<RectTransform>().anchoredPosition = this.transform.localScale.x > 0 ? Vector2.right * randomizedOffset : Vector2.right * randomizedOffset * -1;
        }else {
            clone.GetComponent<TextMeshProUGUI>().color = Color.red;
        }        
        StartCoroutine(this.DamageDisplay(clone, positive));
    }

    /// <summary>
    /// Runs for about 0.5 seconds. Alpha starts at 2 and falls 5 per second, so it stays above 1
    /// for 0.2 seconds and hits 0 at 0.4 seconds. Positive text rises 15 units per second; other
    /// text sinks.
    /// </summary>
    IEnumerator DamageDisplay(GameObject text, bool positive) {
        text.SetActive(true);
        float remaining = 0.5f;
        float alpha = 2;
        while(remaining > 0) {
            remaining -= Time.deltaTime;
            Color c = text.GetComponent<TextMeshProUGUI>().color;
            alpha -= Time.deltaTime * 5;
            c.a = alpha;
            text.GetComponent<TextMeshProUGUI>().color = c;
            text.GetComponent<RectTransform>().anchoredPosition += positive ? Vector2.up * Time.deltaTime * 15.0f : Vector2.up * Time.deltaTime * -15.0f;
            yield return new WaitForEndOfFrame();
        }

        GameObject.Destroy(text);
    }

    /// <summary>
    /// Any trigger that has a CoinController is collected through OnPlayerCollided.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        CoinController coin = other.GetComponent<CoinController>();
        if(coin != null) {
            coin.OnPlayerCollided();
        }
    }

    public void EnableHitFrame(bool e){
        this.hitCollider.SetActive(e);
    }
} 
