/*
 * An enemy ship that drives itself once Initialize has placed it behind the player's ship and
 * tweened it ahead. Each physics step it hovers over floor or floating-floor layers, launches off
 * ramps, steers around obstacles found by three forward raycasts, and moves forward at a fixed
 * speed. It is killed when it falls behind the player's ship or gets more than 1000 units ahead,
 * and it explodes on any collision or when OnHit takes its health to zero. It reports its life
 * through Messenger: +1 and -1 on UPDATEACTIVEENEMY for spawn and kill, plus UPDATEOVERTAKE and
 * UPDATEKILLEDENEMY.
 */
using Bingo;
using DG.Tweening;
using UnityEngine;

public class Enemy : EMonoBehaviour
{
    public bool isInitialized;
    public float health = 100;
    public float speed = 600.0f;
    public float turnSpeed = 450.0f;

    /// <summary>
    /// Used both as the downward ray length for hovering and as the scale for the hover force.
    /// </summary>
    public float hoverForce = 100.0f;   // The power of the hover force affecting the ship
    public float hoverHeight = 8.0f;    // The height our ship will hover at

    public float jumpForce = 600.0f;        // The power of the ramp force affecting the ship
    /// <summary>
    /// Downward ray length that decides when the ship counts as going down and when a jump can
    /// land.
    /// </summary>
    public float jumpHeight = 200.0f;       // The height our ship will jump at

    public GameObject enemyMesh;
    public Color shipColor;

    /// <summary>
    /// Set to 1.5 when the forward ray and one angled ray both hit, which widens the sideways
    /// velocity target.
    /// </summary>
    private float turnMultiplier = 1.0f;
    private float currentTurn;

    private float deathTime;
    private float currentTime;

    /// <summary>
    /// Speed as first read in OnEnable. Initialize, Kill and DisableEnemy restore speed from it
    /// after OnSectorEnd has raised it.
    /// </summary>
    private float cachedSpeed;
    /// <summary>
    /// Target roll for enemyMesh: -310 or 310 while steering, 0 otherwise.
    /// </summary>
    private float clampRotation;

    private int currentSector = 1;
    /// <summary>
    /// Layers 21 and 10. Hits on layer 21 are treated as exit points by OnHitExitPoint instead of
    /// being steered around.
    /// </summary>
    private int obstacleLayer = 1 << 21 | 1 << 10;
    /// <summary>
    /// Layer bitmasks: floor is layer 9, ramp is layer 16, floating floor is layer 17.
    /// </summary>
    private int floorLayer = 1 << 9;
    private int rampLayer = 1 << 16; // ramp layer
    private int floatingFloorLayer = 1 << 17;
    private bool isDead;

    private bool onDeathTime;
    private bool isHanging;
    private bool isJumping;
    private bool isGoingDown;
    private bool isLanding;
    private bool onHitExit;

    private Transform ship;
    private Vector3 currentRotation;
    private Vector3 velocity = Vector3.zero;

    private ParticleSystem explosion;
    private ParticleSystem hit;
    private ParticleSystem missileHit;
    private MaterialPropertyBlock flareMat;
    private MaterialPropertyBlock shineMat;

    private ParticleSystemRenderer flareRender;
    private ParticleSystemRenderer shineRender;

    private void Awake() { }

    /// <summary>
    /// Runs its lookups only while enemyMesh is null. It then assigns enemyMesh to child 0, so
    /// later enables of the same instance skip the block and keep the cached components and
    /// cachedSpeed.
    /// </summary>
    void OnEnable()
    {
        if (enemyMesh == null)
        {
            explosion = transform.Find("Explosion").GetComponent<ParticleSystem>();
            hit = transform.Find("Hit").GetComponent<ParticleSystem>();
            missileHit = transform.Find("MissilieHit").GetComponent<ParticleSystem>();
            enemyMesh = transform.GetChild(0).gameObject;
            flareMat = new MaterialPropertyBlock();
            shineMat = new MaterialPropertyBlock();

            flareRender =  transform.GetChild(0).Find("Tail Glow/Flare").gameObject.GetComponent<ParticleSystemRenderer>();
            shineRender = transform.GetChild(0).Find("Tail Glow/Shine").gameObject.GetComponent<ParticleSystemRenderer>();

            SetColor(shipColor);
            cachedSpeed = speed;
        }
    }

    /// <summary>
    /// Uses MaterialPropertyBlocks so the tail-glow tint is set per renderer without creating new
    /// materials. Only flareRender is null-checked; shineRender is looked up with it.
    /// </summary>
    private void SetColor(Color color)
    {
        if (flareRender != null)
        {
            flareMat.SetColor("_TintColor", color);
            shineMat.SetColor("_TintColor", color);

            flareRender.SetPropertyBlock(flareMat);
            shineRender.SetPropertyBlock(shineMat);
        }

    }

    /// <summary>
    /// Spawns the enemy 20 units behind the given ship, with a random x offset from -200 to 199,
    /// since the integer Range excludes its maximum. It then tweens forward by 400 to 469 units,
    /// ending 380 to 449 units ahead of where the ship was. isInitialized stays false during the
    /// 0.5 s move, so FixedUpdate does nothing until Reset runs on completion. The +1 on
    /// UPDATEACTIVEENEMY is what EnemyController adds to its active count.
    /// </summary>
    public void Initialize(Transform ship, float deathTime, int currentSector)
    {
        this.ship = ship;
        this.deathTime = deathTime;
        this.speed = this.cachedSpeed;
        this.health = 100;
        this.currentTime = 0;
        this.currentTurn = 0;
        this.clampRotation = 0;
        this.currentSector = currentSector;

        Vector3 spawnPosition = this.ship.position;
        spawnPosition.z -= 20f;
        spawnPosition.x += UnityEngine.Random.Range(-200, 200);

        transform.position = spawnPosition;

        spawnPosition.z += (UnityEngine.Random.Range(400, 470));

        transform.localEulerAngles = Vector3.zero;
        this.rigidbody.rotation = Quaternion.Euler(Vector3.zero);

        this.rigidbody.DOMove(spawnPosition, 0.5f).OnComplete(Reset);
        AudioManager.Play("EnemySpawn", "SFX_Battle", false, 1f);
        AudioManager.Play("EnemyShown5", "SFX_Battle", false, 1f);

        SetColor(shipColor);
        enemyMesh.SetActive(true);
        this.explosion.Stop();
        this.hit.Stop();

        Messenger.Send<GameEventTags>(GameEventTags.UPDATEACTIVEENEMY, 1f);
    }

    /// <summary>
    /// Tween completion callback that turns physics back on. It clears leftover velocity and
    /// re-enables the collider so the enemy starts driving from rest.
    /// </summary>
    private void Reset()
    {
        this.isInitialized = true;
        this.isDead = false;
        this.onDeathTime = false;
        this.onHitExit = false;
        this.rigidbody.velocity = Vector3.zero;
        this.rigidbody.angularVelocity = Vector3.zero;
        this.rigidbody.isKinematic = false;
        this.collider.enabled = true;
    }

    /// <summary>
    /// Used when the game ends. Unlike Kill, it sends no UPDATEACTIVEENEMY event, makes the
    /// rigidbody kinematic and leaves the GameObject active.
    /// </summary>
    public void DisableEnemy()
    {
        isDead = true;
        isInitialized = false;
        enemyMesh.SetActive(false);
        this.collider.enabled = false;
        this.rigidbody.isKinematic = true;
        this.speed = this.cachedSpeed;

        this.hit.Stop();
        this.missileHit.Stop();
        this.explosion.Stop(); 
    }

    /// <summary>
    /// The speed-up lasts until Initialize, Kill or DisableEnemy restores cachedSpeed.
    /// </summary>
    public void OnSectorEnd()
    {
        speed = 1500;
    }

    /// <summary>
    /// Velocity is read first so HoverShip can change its y part. ObstacleAvoidance then sets the
    /// turn, and z and x are overwritten before the velocity is written back.
    /// </summary>
    void FixedUpdate()
    {
        if (!this.isInitialized || isDead) { return; }

        velocity = this.rigidbody.velocity;
        currentRotation = enemyMesh.transform.rotation.eulerAngles;

        this.HoverShip();
        this.DetectJump();

        this.ObstacleAvoidance();

        float moveVelocity = this.turnSpeed * this.currentTurn * turnMultiplier;

        // Scaled so that at the default 0.02 s fixed step and timeScale 1, z velocity equals
        // speed: 600 × 0.02 × 1 × 50 = 600.
        velocity.z = this.speed * Time.fixedDeltaTime * Time.timeScale * 50.0f;
        // x eases toward turnSpeed × turn × multiplier. For example, a dodge with both rays
        // hitting targets 450 × 1 × 1.5 = 675.
        velocity.x = Mathf.Lerp(velocity.x, moveVelocity, Time.fixedDeltaTime * Time.timeScale * 4);

        this.rigidbody.velocity = velocity;
        // Pulls the rigidbody's rotation back toward zero each step. The visible banking is
        // applied only to enemyMesh.
        this.rigidbody.rotation = Quaternion.Lerp(rigidbody.rotation, Quaternion.Euler(Vector3.zero), Time.fixedDeltaTime * Time.timeScale * 10);

        if (!isDead)
        {
            // A single step can trigger only one of these two kills, because being behind the ship
            // and being more than 1000 units ahead exclude each other.
            if (transform.position.z < ship.position.z) // if enemey has overtake the player
            { 
                Kill();
                Messenger.Send<GameEventTags>(GameEventTags.UPDATEOVERTAKE);
            }

            if (transform.position.z - ship.position.z > 1000) // if enemey is far away from player
                Kill(); 
        } 
    }

    /// <summary>
    /// Resets steering every step, then casts three rays from 10 units ahead: one straight forward
    /// to 700 units and two angled toward +x and -x to 550 units. A forward hit steers toward the
    /// side of the obstacle's pivot where the hit landed. The +x ray steers to -1 and the -x ray to
    /// +1. When the forward ray and a side ray both hit, it steers away from that side at 1.5×. If
    /// all three hit, the -x case is checked last and wins with +1. Any layer-21 hit returns early,
    /// which also skips the banking update for that step.
    /// </summary>
    void ObstacleAvoidance()
    {
        this.currentTurn = 0;
        this.clampRotation = 0;
        this.turnMultiplier = 1.0f;

        RaycastHit hit;

        bool step1 = false;
        bool step2 = false;
        bool step3 = false;

        Vector3 raycastPos = transform.position;
        raycastPos.z += 10;

        //Forward---------------------------------------------------------------

        if (Physics.Raycast(raycastPos, Vector3.forward, out hit, 700, obstacleLayer))
        {
            step3 = true;

            bool isOnExit = OnHitExitPoint(hit);

            if (isOnExit) { return; }

            if (hit.point.x > hit.transform.position.x)
            {
                this.currentTurn = 1;
            }
            else
            {
                this.currentTurn = -1;
            }
        }
        //-----------------------------------------------------------------------

        if (Physics.Raycast(raycastPos, new Vector3(0.3f, 0, 1), out hit, 550, obstacleLayer))
        {
            step1 = true;

            bool isOnExit = OnHitExitPoint(hit);

            if (isOnExit) { return; }

            this.currentTurn = -1;
        }

        if (Physics.Raycast(raycastPos, new Vector3(-0.3f, 0, 1), out hit, 550, obstacleLayer))
        {
            step2 = true;

            bool isOnExit = OnHitExitPoint(hit);

            if (isOnExit) { return; }

            this.currentTurn = 1;
        }

        //Left and forward detected
        if (step3 && step1)
        {
            this.currentTurn = -1;
            this.turnMultiplier = 1.5f; // make the enemy avoid
        }

        //Right and forwad detected
        if (step3 && step2)
        {
            this.currentTurn = 1;
            this.turnMultiplier = 1.5f;
        }

        // Roll target for the mesh. Euler z of -310 is the same as +50°, and 310 is the same as
        // -50°, so the mesh banks 50° against the turn.
        if (currentTurn != 0)
        {
            if (currentTurn > 0)
            {
                this.clampRotation = -310;
            }
            else if (currentTurn < 0)
            {
                this.clampRotation = 310;
            }
        }
            // Cleared on every step that gets this far without an exit hit, so the next exit hit
            // can start a new sideways move.
            onHitExit = false;
            Vector3 rotation = new Vector3(currentRotation.x, 180, clampRotation);
            enemyMesh.transform.localRotation = Quaternion.Lerp(enemyMesh.transform.localRotation, Quaternion.Euler(rotation), Time.fixedDeltaTime * 5.0f);

    }

    /// <summary>
    /// For a layer-21 hit, the first hit starts a 0.5 s rigidbody move to the local x of the hit
    /// object's grandparent. Further hits do not restart it while onHitExit stays set. It returns
    /// true so ObstacleAvoidance stops steering for that step. The hit object must have a parent
    /// and a grandparent.
    /// </summary>
    private bool OnHitExitPoint(RaycastHit hit)
    {
        if (hit.transform.gameObject.layer == 21)
        {
            if (!onHitExit)
            {
                onHitExit = true;
                rigidbody.DOMoveX(hit.transform.parent.parent.localPosition.x, 0.5f);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// The floor ray reaches hoverHeight. The lift is proportional to how far the ship sinks below
    /// that height: at distance 2 with height 8, (8 - 2) / 8 = 0.75, which gives 75 upward
    /// acceleration. When landing from a fall or from hanging, it clears the jump flags, sets
    /// velocity.y to hoverHeight - 5 (3 by default) and levels the mesh instead of pushing. With no
    /// floor and not hanging, gravity is added scaled by 50 per step, which is -9.81 per step at a
    /// 0.02 s step.
    /// </summary>
    void HoverShip()
    {
        RaycastHit hit;
        // Downward raycast for floor hovering
        if (Physics.Raycast(transform.position, -Vector3.up, out hit, hoverHeight, this.floorLayer))
        {
            float proportionalHeight = (hoverHeight - hit.distance) / hoverHeight;

            Vector3 appliedHoverForce = Vector3.up * proportionalHeight * hoverForce;

            if ((isJumping && isGoingDown) || isHanging)
            {
                isJumping = false;
                isGoingDown = false;
                isHanging = false;
                isLanding = false;
                velocity.y = hoverHeight - 5; 
                enemyMesh.transform.DOLocalRotate(new Vector3(0, 180, 0), 0.5f);
            }
            else
            {
                rigidbody.AddRelativeForce(appliedHoverForce, ForceMode.Acceleration);
            }
 
        }
        else if (!isHanging)
        {
            velocity.y += Physics.gravity.y * Time.fixedDeltaTime * Time.timeScale * 50;
        }

        // Same hover as the floor case, but over the floating floor, and it marks the ship as
        // hanging. A landing here sets velocity.y to the full hoverHeight.
        if (Physics.Raycast(transform.position, -Vector3.up, out hit, hoverHeight, floatingFloorLayer))
        {
            if (!isHanging)
            {
                isHanging = true;
            }

            float proportionalHeight = (hoverHeight - hit.distance) / hoverHeight;

            Vector3 appliedHoverForce = Vector3.up * proportionalHeight * hoverForce;

            if (isJumping && isGoingDown)
            {
                isJumping = false;
                isGoingDown = false;
                velocity.y = hoverHeight; 
            }
            else
            {
                rigidbody.AddRelativeForce(appliedHoverForce, ForceMode.Acceleration); // hover the player
            }
            
        }
        else if (!Physics.Raycast(transform.position, -Vector3.up, out hit, 120, floatingFloorLayer))
        {
            if (isHanging)
            {
                isGoingDown = true;
                isJumping = true;
                isHanging = false;
                isLanding = false;

                enemyMesh.transform.DOLocalRotate(new Vector3(-10, 180, 0), 0.3f);
            }
        }
        else
        {
            // Runs when a floating floor is below but farther than hoverHeight and within 120
            // units. Gravity is added at a heavier 60× scale, on top of the floor branch's gravity
            // if that also applied.
            velocity.y += Physics.gravity.y * Time.fixedDeltaTime * Time.timeScale * 60;
        }

        // No floor within jumpHeight (200) means the ship is in the air and descending, which
        // allows the landing check in the floor branch to fire.
        if (!Physics.Raycast(transform.position, -Vector3.up, out hit, jumpHeight, floorLayer))
        {
            isGoingDown = true;
        }

        if (Physics.Raycast(transform.position, -Vector3.up, out hit, jumpHeight, floorLayer) && isJumping)
        {
            // Within 130 units of the floor during a jump, the pre-landing pitch tween starts
            // once, guarded by isLanding.
            if (hit.distance < 130 && !isLanding)
            {
                isLanding = true;
                enemyMesh.transform.DOLocalRotate(new Vector3(-10, 180, 0), 0.5f);
            }
        }
    }

    /// <summary>
    /// A ramp within hoverHeight gives one upward impulse of jumpForce and tilts the nose up, then
    /// back. isJumping is set only when the first 0.3 s tilt finishes.
    /// </summary>
    void DetectJump()
    {
            // Detect for the ramp
        if (Physics.Raycast(transform.position, -Vector3.up, hoverHeight, rampLayer) && !isJumping)
        {
            rigidbody.AddRelativeForce(Vector3.up * jumpForce, ForceMode.Impulse);

            Sequence mySequence = DOTween.Sequence();

            mySequence.Append(
                enemyMesh.transform.DOLocalRotate(new Vector3(10, 180, 0), 0.3f).
                OnComplete( () => { isJumping = true;})              
            )
            .Append(enemyMesh.transform.DOLocalRotate(new Vector3(0, 180, 0), 0.5f));
        }
    }

    /// <summary>
    /// Any collision explodes the enemy, whatever it hit.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        AudioManager.Play("EnemyCollide", "SFX_Battle", false, 0.6f);
        Explode();
    } 

    /// <summary>
    /// Sends -1 on UPDATEACTIVEENEMY to balance the +1 from Initialize. DOKill(true) ends the
    /// rigidbody's tweens by completing them. The GameObject stays active here.
    /// </summary>
    void Kill()
    {
        this.isDead = true;
        this.isInitialized = false;
        enemyMesh.SetActive(false);
        this.collider.enabled = false;
        this.speed = this.cachedSpeed;
        this.rigidbody.DOKill(true);

        Messenger.Send<GameEventTags>(GameEventTags.UPDATEACTIVEENEMY, -1f); 
    }

    /// <summary>
    /// The GameObject is deactivated 2 seconds later, and the explosion child keeps playing during
    /// that time.
    /// </summary>
    public void Explode()
     {
        explosion.Play();

        Kill();
        Invoke("DeactivateEnemy", 2);
    }

    private void DeactivateEnemy()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// The missile effect plays only when DailyRewardManager's useMissile is set. When health
    /// reaches 0 or below, the position goes to UPDATEKILLEDENEMY, where EnemyController shows the
    /// enemy score, and GameManager.kills is incremented.
    /// </summary>
    public void OnHit(float damage)
    {
        if (DailyRewardManager.Instance.useMissile)
            missileHit.Play();

        AudioManager.Play("EnemyHit", "SFX_Battle", false, 0.6f);

        this.hit.Play();
        this.health -= damage;
        if (this.health <= 0)
        {
            AudioManager.Play("EnemyExplode", "SFX_Battle", false, 0.8f);
            Messenger.Send<GameEventTags>(GameEventTags.UPDATEKILLEDENEMY, this.transform.position);
			this.Explode();

            GameManager.kills++;
            GameManager.isKilled = true;

            if (GameManager.isKilled)
                GameManager.isKilled = false;
       }
    }
}
