/*
 * Drives a hovering ship in Unity. Initialize caches child objects, effects and tuning values from
 * the ship model and saved player data. Update then eases the model's bank and pitch, tilts the
 * camera and times out the boost, invincibility and magnet states. FixedUpdate raycasts downward
 * to hover, jump, land and hang over floating floors, then writes the rigidbody velocity. Turn,
 * Boost, Invincible, Magnet and Jump set flags and timestamps that these two loops read. A hit
 * from layer 10 or 21 calls KillShip, whose DOTween sequence ends in a continue message;
 * ContinueGame rewinds the explosion and restores control.
 */
using System.Collections;
using Bingo;
using Bingo.Talrorex;
using UnityEngine;
using DG.Tweening;


/// <summary>
/// Expects named children such as CameraHandle/Camera, Spotlight and Explosion, with the ship
/// models as the first four children. Initialize must run with init set to true before either
/// update loop, because only that call assigns the references the loops use.
/// </summary>
public class ShipView : View<SonicSurge>
{
    
	//----------------------------------------------------
   	#region Members

    public bool enableControl { get; set; }

    /// <summary>
    /// The visible ship model picked by UpdateShip. Banking and pitch go on this child, so the root
    /// rigidbody can stay upright.
    /// </summary>
    [HideInInspector]
    public Transform shipTransform;
    [HideInInspector]
    public Rigidbody shipRigidBody;

    // paraameters
    private float deadZone          = 0.1f;
    private float offestHeight      = 10;
    /// <summary>
    /// Steering input after the dead zone. It is reset to 0 every Update and read by FixedUpdate.
    /// </summary>
    private float currentTurn       = 0;
    private Transform cameraTransform;
    private Vector3 startPosition;
    private Vector3 cameraPosition;

    /// <summary>
    /// Raw steering value stored by Turn; the dead zone is applied to it in Update.
    /// </summary>
    private float turnDirection;

    /// <summary>
    /// Current lateral speed limit. It grows while steering is held and is capped by maxTurnSpeed.
    /// </summary>
    private float turnSpeed;
    private float maxTurnSpeed;
    /// <summary>
    /// Baseline turn speed, restored when steering is released or a new Turn call arrives.
    /// </summary>
    private float cachedTurnSpeed;
    private float shipSpeed;
    private float hoverForce;
    private float hoverHeight;
    private float rotateSpeed;
    private float jumpForce;
    private float jumpHeight;
	private float boostDuration;
    private float invincibleDuration;
    private float magnetDuration;
    /// <summary>
    /// Forward speed that replaces speed while a boost is active.
    /// </summary>
    private float boostSpeed;
    // jump
    private bool isJumping;

    //ship special skills
    private bool isInvincible;
    private bool isMagnet;
    private bool startBoost;
    /// <summary>
    /// Set when no floor lies within jumpHeight below. Together with isJumping, it makes the next
    /// floor hit count as a landing.
    /// </summary>
    private bool isGoingDown;
    /// <summary>
    /// True while hovering over a floating floor. It suspends the normal gravity step in
    /// FixedUpdate.
    /// </summary>
    private bool isHanging;
    private bool isSlowingDown;
    
    private float slowdownSpeed;
    private bool isTurning;
    private bool isAutoFire;
    /// <summary>
    /// Raycast bit masks; 1 &lt;&lt; 9 makes a cast see only layer 9, and the other masks work the
    /// same way.
    /// </summary>
    private int floorLayer = 1 << 9;
    private int rampLayer = 1 << 16;
    private int floatingFloorLayer = 1 << 17;
    private int enemyLayer = 1 << 20;
    // vfx
    private ParticleSystem explosion;
    private ParticleSystem invincibleFX;
    private ParticleSystem magnetFX;
    private ParticleSystem orbFX;
    private ParticleSystem orbFXExplode;
    private ParticleSystem shipGlowFX;
    private ParticleSystem fireFX;
	private ParticleSystem boostFX;
    public ParticleSystem muzzle1, muzzle2;
    private ParticleSystem windFx;

    /// <summary>
    /// Starts at -1 so the first UpdateShip call always activates a model.
    /// </summary>
    private int activePlayerIndex = -1;

    //control
    private bool isGameOver;
	//Skill
    private float boostTime;
    private float invincibleTime;
    private float magnetTime;
	// auto system
	private float autoFireTime;
    /// <summary>
    /// speed is the forward speed used each physics step; cachedSpeed holds the value to restore
    /// when a boost ends.
    /// </summary>
    private float speed;
    private float cachedSpeed;
    private float nearMissCount = 0;
    private float jumpCount = 0;
    /// <summary>
    /// Set by StartTurnTime after full steering lock has been held for turnInterval seconds. It
    /// triggers one roll when the lock is released.
    /// </summary>
    private bool startRotate;

    private bool isTurnRight;
    private bool isTurnLeft;
    private bool isLanding;

    private float accelerationRate = 200f;

    /// <summary>
    /// Status passed to Turn: 2 and 1 pick the roll direction, and 0 means not turning.
    /// </summary>
    private int turnStatus = 0;

    public bool stopRotate;
    private bool isMaxRotaion;

    private float camFieldOfView;
    private BoxCollider boxCollider;
    private float pressTime;
    /// <summary>
    /// Seconds of full steering lock needed before a roll is queued.
    /// </summary>
    private float turnInterval = 2;
    private Vector3 cachedCamPos;
    /// <summary>
    /// The collision that killed the ship. It is null when KillShip is called without one, and it
    /// decides which side the death camera drifts to.
    /// </summary>
    private Collision hitTransform;
    private float hitDistance;
    private float rotation;
    private float shipXrotation;    
    private float turnTime;
    private AudioSource thurstSFX;
    private bool isNearMiss;
    private Light spotLight;
    private PlayerData playerData;
    private InGameStateMachineController ingameController;
    private ShipModel shipModel;
    public AnimationCurve timeScaleCurve;
    private ShipData shipData;
    /// <summary>
    /// Pitch target for the ship model. It is tweened to 10 on a jump, 8 on a boost and -10 near
    /// landing, and is otherwise 0.
    /// </summary>
    private float rotationLanding;
    private bool hideHUD;
    private bool sector1Cleared;
    private bool sector2Cleared;
    private bool sector3Cleared;
    private bool sector4Cleared;
    private bool sector5Cleared;
    /// <summary>
    /// Near-miss counter for quest 5, reset to 0 each time a sector clears.
    /// </summary>
    float miss = 0f;
    #endregion
	//----------------------------------------------------

	/// <summary>
	/// Raises the enable event.
	/// </summary>
    private void Awake()
	{
        // Registers the pause listener. The controller cast uses as, so it yields null if the
        // current state machine is of another type.
        Messenger.AddListener<GameEventTags>(GameEventTags.ONPAUSE, OnPause);
		ingameController = StateMachineController.current as InGameStateMachineController;
	}

    /// <summary>
    /// With init set to true, caches the model, data and child references and records the start
    /// position. Otherwise it reuses them and calls Reset. Either way it recopies every tuning
    /// value from the model, so changes to the model or ship data apply on each call.
    /// </summary>
    public void Initialize(ShipModel model, bool init = false)
	{
		// Starts the looping thruster sound once; OnPause nulls it so the sound is started again
		// here or on unpause.
		if (thurstSFX == null)
		{
			thurstSFX = AudioManager.Play("Thrusters", "SFX_Battle", true, .15f);
		}
        
        if (init)
        {
            shipModel = model;
            playerData = MonoSingleton<DataController>.Instance.playerData;
            shipData = MonoSingleton<ShipDataController>.Instance.GetShipData(playerData.shipIndex);
            cameraTransform = transform.Find("CameraHandle/Camera").transform;
			// Runs after playerData is assigned, because UpdateShip reads playerData.shipIndex.
			UpdateShip();
			shipRigidBody   = GetComponent<Rigidbody>();
			boxCollider = GetComponent<BoxCollider>();
			spotLight = transform.Find("Spotlight").GetComponent<Light>();
			explosion = transform.Find("Explosion").GetComponent<ParticleSystem>(); 
			invincibleFX = transform.Find("InvincibleFX").GetComponent<ParticleSystem>();
			magnetFX = transform.Find("MagnetFX").GetComponent<ParticleSystem>(); 
            orbFX = transform.Find("OrbExplosion").GetComponent<ParticleSystem>();
            orbFXExplode = transform.Find("OrbEffectExplosion").GetComponent<ParticleSystem>();
			fireFX = transform.Find("Fire").GetComponent<ParticleSystem>();
            shipGlowFX = transform.GetChild(0).Find("Tail Glow/ShipGlow").GetComponent<ParticleSystem>();
			boostFX = transform.Find("BoostShockwave").GetComponent<ParticleSystem>();

            cachedCamPos = cameraTransform.parent.localPosition;
            camFieldOfView = Camera.main.fieldOfView;
            startPosition = transform.position;

            spotLight.gameObject.SetActive(false);
        }
		else
		{
			UpdateShip();
			Reset();
		}

        // The selected ship's handling and power overwrite the model values before they are
        // copied, so the chosen ship drives turn speed and boost duration.
        model.shipTurnSpeed = shipData.handling;
		model.boostShipDuration = shipData.power;
		// Adds 100 while masteryQuestFinished is 0. For example, handling 300 gives a turnSpeed of
		// 400 and a maxTurnSpeed of 900.
		turnSpeed   = MonoSingleton<QuestManager>.Instance.masteryQuestFinished == 0 ? model.shipTurnSpeed + 100f :model.shipTurnSpeed;
        jumpForce   = model.shipJumpForce;
        hoverForce  = model.shipHoverFroce;
        hoverHeight = model.shipHoverHeight;
        rotateSpeed = model.shipRotateSpeed;
        speed = shipSpeed = model.shipSpeed;
        cachedSpeed = speed;
        jumpHeight = model.shipJumpHeight;
        boostDuration = model.boostShipDuration;
        boostSpeed = model.shipBoostSpeed;
        invincibleDuration = playerData.invincibleDuration;
        magnetDuration = playerData.magnetDuration;
        slowdownSpeed = model.slowDownSpeed; 
        maxTurnSpeed = turnSpeed + 500f;
        cachedTurnSpeed = turnSpeed;
        isGameOver = false;
        shipXrotation = 0;

		Debug.Log("Ship Initialized");

        if(MonoSingleton<DailyRewardManager>.Instance.useMagnet)
        {
            magnetDuration += 2f;
        }
    }

	/// <summary>
	/// Acts only when the selected index differs from the active one. It activates the child at
	/// shipIndex among the first four, deactivates the rest, and then looks up the wind and muzzle
	/// effects under the new model.
	/// </summary>
	private void UpdateShip()
	{
		if (activePlayerIndex != playerData.shipIndex)
		{
			Debug.LogWarning("not equal");
            
			for (int i = 0; i < 4; i++)
			{	
				if (i == playerData.shipIndex)
				{
					shipTransform = transform.GetChild(playerData.shipIndex);
					shipTransform.gameObject.SetActive(true);
					activePlayerIndex = i;
				}
				else
					transform.GetChild(i).gameObject.SetActive(false);
			}
    		windFx = shipTransform.Find("WindTrailParticle/Trail Right").GetComponent<ParticleSystem>();
			muzzle1 = shipTransform.Find("MuzzleFlash1").GetComponent<ParticleSystem>();
			muzzle2 = shipTransform.Find("MuzzleFlash2").GetComponent<ParticleSystem>();
		}
	}

    /// <summary>
    /// Returns the ship to its start pose and zeroes the timers, counters and steering for a new
    /// run. Initialize clears isGameOver after calling this.
    /// </summary>
    public void Reset()
    {
        turnTime = turnDirection = currentTurn = boostTime = invincibleTime = magnetTime = clampRotation = nearMissCount
        = 0;
        enableControl = false;

        // A yaw of 180 matches the yaw used by every target rotation in Update.
        shipTransform.localRotation = Quaternion.Euler(new Vector3(0,180,0));
        Debug.Log("Ship Transform " + shipTransform.eulerAngles);
        transform.rotation = Quaternion.Euler(Vector3.zero);
        transform.position = startPosition;
        shipRigidBody.velocity = Vector3.zero;
        shipRigidBody.angularVelocity = Vector3.zero;
        shipRigidBody.isKinematic = false;
        shipTransform.gameObject.SetActive(true);

        // Kills camera tweens still running from the death sequence, so they cannot overwrite the
        // restored camera position.
        cameraTransform.DOKill();
        cameraTransform.parent.DOKill();
        StopCoroutine("CameraAnimation");
        cameraTransform.parent.localPosition = cachedCamPos;
        cameraTransform.localPosition = Vector3.zero;
        cameraTransform.parent.localEulerAngles = Vector3.zero;
        boxCollider.enabled = true;
        // Re-enables the camera children that KillShip switched off.
        for (int i = 0; i < cameraTransform.childCount; i++ )
            cameraTransform.GetChild(i).gameObject.SetActive(true);
        windFx.Play();
    }

    void Start()
    {
       
    }
    /// <summary>
    /// Roll target for the ship model, recomputed every Update: -310 for right input, 310 for left,
    /// 0 otherwise. As an angle, -310 equals a 50-degree bank.
    /// </summary>
    float clampRotation;
    void Update()
    {        
        // After game over, the only work left is keeping the camera handle aimed at the ship.
        if (isGameOver)
        {
            DoLookAt();
            return;
        }
        
        currentTurn = 0f;
        clampRotation = 0f;

        // Input inside the dead zone counts as none; for example, 0.05 stays 0.
        if (Mathf.Abs(turnDirection) > deadZone)
            currentTurn = turnDirection;
        // Left and right flags are true only strictly inside the range, so an input of exactly -1
        // or 1 counts only as max rotation. An input of -0.995 counts as both left and max
        // rotation.
        isTurnLeft              = currentTurn > -1 && currentTurn < 0 ? true : false;
        isTurnRight             = currentTurn > 0 && currentTurn < 1 ? true : false;
        isMaxRotaion            = (currentTurn <= -.99f || currentTurn >= .99f) ? true : false;

        Vector3 currentShipRotation =  shipTransform.localRotation.eulerAngles;
         
        if (currentTurn != 0)
        {
			if (currentTurn > 0) 
				clampRotation = -310;
			else if (currentTurn < 0)
				clampRotation = 310;				
        }
        
		// Ends the boost on the first frame after boostTime plus boostDuration. For example, a
		// boost at t=10 with a duration of 3 ends just after t=13, restoring speed, pitch and
		// field of view. With the booster reward active, the duration is reset to the model value,
		// which undoes the doubling in PerformHeadStart.
		if (startBoost && boostTime + boostDuration < Time.time)
		{
			speed = cachedSpeed;
            DOTween.To(() => rotationLanding, x => rotationLanding = x, 0f, 0.5f);
			startBoost = false;
            Camera.main.DOFieldOfView(camFieldOfView,1f);
            if(MonoSingleton<DailyRewardManager>.Instance.useBooster)
            {
                boostDuration = shipModel.boostShipDuration;
            }
		}

		// Invincibility works by disabling the box collider. The effect stops 1.3 seconds early as
		// a warning, and the collider comes back once the full duration has passed.
		if (isInvincible)
		{
			if (invincibleTime + invincibleDuration - Time.time < 1.3f)
			{
				invincibleFX.Stop();
			}
			
			if (invincibleTime + invincibleDuration < Time.time)
			{
                boxCollider.enabled = true;
				isInvincible = false;
                if(MonoSingleton<DailyRewardManager>.Instance.useBooster)
                {
                    invincibleDuration = shipModel.invincibleDuration;
                }
			}
		}

		// Same timing as invincibility; the magnet duration itself was already sent out by Magnet.
		if (isMagnet)
		{
			if (magnetTime + magnetDuration - Time.time < 1.3f)
			{
				magnetFX.Stop();
			}

			if (magnetTime + magnetDuration < Time.time)
			{
				isMagnet = false;
			}
		}
        

        // Time accumulates only while at full lock; any release clears it.
        if (isMaxRotaion)
        {
            StartTurnTime();
        }
        else
        {
            turnTime = 0f;
        }
        

        // Runs on the frame full lock ends after a roll was queued. turnStatus 2 adds 460 degrees
        // of roll, 1 subtracts 460, and a partial left or right turn uses 410. FastBeyond360 lets
        // the tween spin past a full turn, so a roll starting at 50 degrees rotates to 510.
        if (!isMaxRotaion && startRotate)
        {
                float rotateZ = 0;

               if (turnStatus == 2) rotateZ = 460;
               else if (turnStatus == 1) rotateZ = -460;

               else if (isTurnRight)
                   rotateZ = -410;
                else if (isTurnLeft)
                    rotateZ = 410;

                Debug.Log("Stop Rotate " + rotateZ);
        
                Vector3 eulerVector = new Vector3(currentShipRotation.x, 180, currentShipRotation.z + rotateZ);
                shipTransform.DOLocalRotate(eulerVector, 0.5f, RotateMode.FastBeyond360).OnComplete(()=>
                {
                    stopRotate = false;
                    clampRotation = currentShipRotation.z;
                });
                startRotate = false;
                stopRotate = true;
        }
		
		// Target combines pitch from rotationLanding, a yaw of 180 and roll from clampRotation. A
		// Lerp factor of deltaTime times 5 closes about 8 percent of the gap per frame at 60 fps.
		Vector3 targetRotation = new Vector3(rotationLanding, 180, clampRotation);

		shipTransform.localRotation = Quaternion.Lerp(shipTransform.localRotation, Quaternion.Euler(targetRotation), Time.deltaTime * 5);
	    // The camera rolls up to 3 degrees opposite the steering input; an input of 1 gives -3.
	    Vector3 cameraRotation = new Vector3(0, 0, currentTurn * -3);
        cameraTransform.rotation = Quaternion.Lerp(cameraTransform.rotation, Quaternion.Euler(cameraRotation), Time.deltaTime * 5);

        if (Input.GetKeyDown(KeyCode.Q)) //manual testing only
        {
            KillShip(null);
        }
        
        if (Input.GetKeyDown(KeyCode.K))
        {
            PlayOrbExplosion();
        }
        // Quest progress is evaluated every frame, after the state flags above have been updated.
        CheckQuest();
    }
    
	/// <summary>
	/// Physics step: hover and gravity, landing detection, near misses, ramps and auto fire, then
	/// turn speed and the final velocity.
	/// </summary>
	void FixedUpdate()
	{
        if (isGameOver)
        	return;

        if (shipRigidBody)
        {
 	        RaycastHit hit;
            Vector3 velocity = shipRigidBody.velocity;            
        
            // Hover force scales with how far the hull sits below hoverHeight. For example, with
            // hoverHeight 20 and a hit at 15, the factor is (20-15)/20 = 0.25 of hoverForce.
            if (Physics.Raycast(transform.position, -Vector3.up, out hit, hoverHeight, floorLayer))
            {
                float proportionalHeight = (hoverHeight - hit.distance) / hoverHeight ;
                Vector3 appliedHoverTorce = Vector3.up * proportionalHeight * hoverForce;

                // A descending jump, or a drop from a floating floor, lands here. It clears the
                // jump state and sets an upward velocity of hoverHeight - 5 instead of applying
                // hover force.
                if ((isJumping && isGoingDown) || isHanging) {
                	isJumping = false;
                	isGoingDown = false;
                    isHanging =  false;
                    isLanding = false;
                	velocity.y = hoverHeight - 5f;
                    rotationLanding = 0;
                }
                else
                	shipRigidBody.AddRelativeForce(appliedHoverTorce, ForceMode.Acceleration);
            }
            else
            {
                // Gravity step with no floor below. With gravity -9.81, a 0.02 step and timeScale
                // 1, it adds -9.81 to the vertical velocity per step.
                if (!isHanging)
                    velocity.y += Physics.gravity.y * Time.fixedDeltaTime * Time.timeScale * 50;
            }

            // Over a floating floor the ship hangs, which cancels normal gravity and levels the
            // pitch.
            if (Physics.Raycast(transform.position, -Vector3.up, out hit, hoverHeight, floatingFloorLayer))
            {
            	if (!isHanging)
            		isHanging = true;

                float proportionalHeight = (hoverHeight - hit.distance) / hoverHeight ;
                Vector3 appliedHoverTorce = Vector3.up * proportionalHeight * hoverForce;

                if (isJumping && isGoingDown)
                {
                	isJumping = false;
                	isGoingDown = false;
                	velocity.y = hoverHeight;
                }
                else
                	shipRigidBody.AddRelativeForce(appliedHoverTorce, ForceMode.Acceleration);
                rotationLanding = 0;
            }
            else if (!Physics.Raycast(transform.position, -Vector3.up, out hit, 120f, floatingFloorLayer))
            {
                if (isHanging)
            	{
                	isGoingDown = true;
					isJumping = true;
	            	isHanging = false;
                    isLanding = false;
				}
            }
            else
            {
                velocity.y += Physics.gravity.y * Time.fixedDeltaTime * Time.timeScale * 60;
            }


            if (!Physics.Raycast(transform.position, -Vector3.up, out hit, jumpHeight, floorLayer))
                isGoingDown = true;       
            

            // While jumping, the first floor hit under 130 units during descent tilts the nose to
            // -10 once; isLanding stops this from repeating. Above 130 units the pitch returns to
            // 0.
            if (Physics.Raycast(transform.position, -Vector3.up, out hit, jumpHeight, floorLayer) && isJumping)
            {
                if (hit.distance < 130f && isGoingDown && !isLanding)
                {
                    isLanding = true;
                    rotationLanding = -10f;
                }

                if (hit.distance > 130f)
                    rotationLanding = 0;
            }

            AutoFire();

            // Casts 10 units to each side against layer 10, the same layer that kills on contact.
            // isNearMiss makes one continuous pass count once. The mission message fires only when
            // the count exactly equals the target.
            if (Physics.Raycast(transform.position, Vector3.right, 10f, (1<<10))
                || Physics.Raycast(transform.position, -Vector3.right, 10f, (1<<10)))
            {
                if (!isNearMiss)
                {
                    AudioManager.Play("NearMiss3", "SFX_Battle");
                    spotLight.gameObject.SetActive(false);
                    ingameController.DisplayStatusInfo(PowerupType.NearMiss);
                    nearMissCount++;
                    // A second counter, consumed and reset by CheckQuest.
                    miss ++;
                    GameManager.nearMiss = nearMissCount;
                    if (GameManager.nearMiss == ingameController.inGameStateController.targetNearMiss)
                        Messenger.Send<GameEventTags>(GameEventTags.ONCOMPLETEDMISSION, MissionType.NearMiss , GameManager.nearMiss);                    
                    isNearMiss = true;
                }
            }
            else
            {
                isNearMiss = false;
                spotLight.gameObject.SetActive(false);
            }
            
            // A ramp beneath the ship triggers Jump, which does nothing while already jumping.
            if (Physics.Raycast(transform.position, -Vector3.up, out hit, hoverHeight, rampLayer))
			{
				Jump();
			}

        	// Boost forces the maximum turn speed, and no input restores the baseline. While
        	// steering, each step adds accelerationRate × pressTime × 2. With a baseline of 400, a
        	// rate of 250 and a 0.02 step, the speed goes 410, then 430, growing quadratically
        	// until clamped.
        	if (startBoost)
        	{
				turnSpeed = maxTurnSpeed;
        	}
        	else if (currentTurn == 0)
        	{
				turnSpeed = cachedTurnSpeed; 
				pressTime = 0;
                accelerationRate = 250;
        	}
			else
			{
                pressTime += Time.fixedDeltaTime * Time.timeScale;
                turnSpeed += accelerationRate * pressTime * 2;
                turnSpeed = Mathf.Clamp(turnSpeed, 0, maxTurnSpeed);
			}

			// Without control, steering is ignored but forward motion continues.
			if (!enableControl)
				currentTurn = 0;
            float turnSpeedValue = turnSpeed * currentTurn;
            // Multiplying fixedDeltaTime 0.02 by 50 cancels out, so at timeScale 1 the forward
            // velocity equals speed.
            velocity.z = (speed) * Time.fixedDeltaTime * Time.timeScale * 50;

			// Lateral velocity eases toward turnSpeed × input, closing 8 percent of the gap per
			// 0.02 step.
			velocity.x = Mathf.Lerp(velocity.x, turnSpeedValue, Time.fixedDeltaTime * Time.timeScale * 4);
			
            shipRigidBody.velocity = velocity;

            // Pulls the root rotation back toward identity, so collisions cannot leave the body
            // tilted; banking lives only on the model.
            shipRigidBody.rotation = Quaternion.Lerp(shipRigidBody.rotation, Quaternion.Euler(Vector3.zero), Time.fixedDeltaTime * Time.timeScale * 10);
        }
    }

	/// <summary>
	/// args[0] must be a bool. Pausing stops and nulls the thruster sound so that unpausing starts
	/// a fresh one.
	/// </summary>
	private void OnPause(params object[] args)
	{
		bool isPaused = (bool) args[0];
		
		if (isPaused)
		{
			if (thurstSFX != null)
			{
				thurstSFX.Stop();
				thurstSFX = null;
			}
		}
		else if (thurstSFX == null)
		{
			thurstSFX = AudioManager.Play("Thrusters", "SFX_Battle", true, .15f);
		}
	}

    /// <summary>
    /// Called from Update, so it uses frame time. Holding full lock for 2 seconds queues one roll,
    /// and nothing more accumulates until that roll starts.
    /// </summary>
    private void StartTurnTime()
    {
        if (!startRotate)
        {
            turnTime += Time.deltaTime;
            if (turnTime >= turnInterval)
            {
                Debug.Log("Start");
                startRotate = true;
                turnTime = 0f;
            }
        }
    }

	/// <summary>
	/// A sphere of radius 10 cast 1000 units forward finds enemies. The first detection counts a
	/// shot, shows the target HUD and starts one firing coroutine. Losing every target clears
	/// isAutoFire, which ends that coroutine's loop.
	/// </summary>
	private void AutoFire()
	{
	    RaycastHit hit;
		if (Physics.SphereCast(transform.position, 10f, transform.forward, out hit, 1000f, enemyLayer))
		{
			if (!isAutoFire)
			{
				GameManager.shots++;
				isAutoFire = true;
                hideHUD = true;
                ingameController.inGameStateController.DisplayTargetHUD(hit.transform.position, true);
                StartCoroutine(StartAutoFire(hit.transform));
			}
		}
		else
		{
			isAutoFire = false;
			autoFireTime = 0;
            ingameController.inGameStateController.DisplayTargetHUD(shipTransform.position, false);
		}
	}

    /// <summary>
    /// Fires a burst until the summed intervals reach 0.3, then keeps firing at the same interval
    /// while isAutoFire holds. Without the missile reward, the interval is 0.1, giving three burst
    /// shots; with it, the interval is 3, giving one. The burst does not check isAutoFire.
    /// </summary>
    private IEnumerator StartAutoFire(Transform enemyPos)
    {

		float init = MonoSingleton<DailyRewardManager>.Instance.useMissile ? 1.5f : .01f;
		float interval = MonoSingleton<DailyRewardManager>.Instance.useMissile ? 3.0f : .1f;
		yield return Yielders.Get(0.01f);

		float time = 0;

        while (time < .3f)
        {
			ingameController.shipController.Fire(enemyPos);
			yield return Yielders.Get(interval);
            time += interval;
        }

		yield return Yielders.Get(interval);

        while (isAutoFire)
        {
			ingameController.shipController.Fire(enemyPos);
			yield return Yielders.Get(interval);
        }
    }

    /// <summary>
    /// Stores the input for Update and resets the turn speed to its baseline on each call. During
    /// quest 0, any nonzero status while control is enabled clears the quest's completion flag.
    /// </summary>
    public void Turn(float direction, float speed, int status)
    {
        turnDirection = direction;
        turnStatus = status;
        turnSpeed = cachedTurnSpeed;
        isTurning = status == 0 ? false : true;

        if(MonoSingleton<QuestManager>.Instance.questID == 0 && enableControl)
        {
            if(turnStatus != 0)
            {
                GameManager.hasCompletedQuest = false;
            }
        }
    }

    /// <summary>
    /// Boosts until Update sees boostDuration elapse. It widens the field of view to 125 and shakes
    /// the camera for the whole boost. It also tweens the nose up to 8 and marks the boost for
    /// quests 1 and 7.
    /// </summary>
    public void Boost()
    {
		startBoost = true;
        boostTime = Time.time;
        speed = boostSpeed;
        Camera.main.DOKill();
		Camera.main.DOFieldOfView(125f, .3f);
        Camera.main.DOShakeRotation(boostDuration, new Vector3(1.1f,1.1f,0), 8, 90);

        boostFX.Play();

		DOTween.To(() => rotationLanding, x => rotationLanding = x, 8f, 0.5f);

        Sequence boostSequence = DOTween.Sequence();
        
        ingameController.DisplayStatusInfo(PowerupType.Boost);
		GameManager.boosterCount++;

        if(MonoSingleton<QuestManager>.Instance.questID == 1 || MonoSingleton<QuestManager>.Instance.questID == 7)
        {
            if(!GameManager.hasBoosted)
            {
                GameManager.hasBoosted = true;
            }
        }
    }

    public void JumpPowerUp()
    {
    }

    /// <summary>
    /// With the box collider off, OnCollisionEnter cannot fire, so nothing can kill the ship until
    /// Update re-enables the collider.
    /// </summary>
    public void Invincible()
    {
		invincibleTime = Time.time;
		boxCollider.enabled = false;
        isInvincible = true;
        invincibleFX.Play(true);
		ingameController.DisplayStatusInfo(PowerupType.Invincible);
		GameManager.invincibilityTime += invincibleDuration;
		GameManager.invincibilityCount++;
    }

    /// <summary>
    /// Listeners receive the duration; Update clears isMagnet once that time has passed.
    /// </summary>
    public void Magnet()
    {
		magnetTime = Time.time;
        Messenger.Send<GameEventTags>(GameEventTags.ACTIVATEMAGNET, true, magnetDuration);
		isMagnet = true;
		magnetFX.Play(true);
		ingameController.DisplayStatusInfo(PowerupType.Magnet);
		GameManager.magnetCount++;
    }

    /// <summary>
    /// The upward impulse is applied once per jump; isJumping blocks repeats until FixedUpdate
    /// detects the landing. Each jump saves the player data, and the mission fires only on an exact
    /// match with the target.
    /// </summary>
    public void Jump()
    {
        if (!isJumping)
        {
            shipRigidBody.AddRelativeForce(Vector3.up * jumpForce, ForceMode.Impulse);
			rotationLanding = 10;
            isJumping = true;
            jumpCount++;
			GameManager.jumpCount = jumpCount;
            playerData.totalJumps++;
            DataHandler.Save<PlayerData>(playerData);
            if (GameManager.jumpCount == ingameController.inGameStateController.targetJump)
			      	Messenger.Send<GameEventTags>(GameEventTags.ONCOMPLETEDMISSION, MissionType.Jump , jumpCount);

            GameManager.jumpHeight += jumpHeight;
			Debug.Log("jumping");
        }
    }

    public void Fire()
    {
        if (!enableControl)
            return;
        fireFX.Play();
    }

	public Vector3 GetProjectilePos()
	{
		return fireFX.transform.position;
	}

    public void PlayOrbExplosion()
    {
        orbFX.Play();
        orbFXExplode.Play();
        shipGlowFX.Play();
    }

    public void IncreaseSpeed(float value)
    {
    }

    public void IncreaseTurnSpeed(float value)
    {
    }
    
    /// <summary>
    /// Sets the durations before calling Boost and Invincible so both read the new values. For
    /// example, a boost of 3 becomes 6 seconds of boost and 6 seconds of invincibility.
    /// </summary>
    public void PerformHeadStart()
    {
        boostDuration = boostDuration * 2f;
        invincibleDuration = boostDuration;
        Boost();
        Invincible();
    }

    private void OnCollisionEnter(Collision collision)
    {
        //10 meteor //21 alien
        
        if (collision.gameObject.layer == 10 || collision.gameObject.layer == 21 )
            KillShip(collision);
    }

    /// <summary>
    /// isGameOver makes this run once per death; the collision may be null. The method freezes
    /// physics, hides the camera children and effects, sends the game-over messages and records the
    /// best near-miss count in playerData.
    /// </summary>
    private void KillShip(Collision collision)
    {
        if (!isGameOver)
        {
            StopCoroutine("PlaybackExplosion");
            windFx.Stop(true);
            isGameOver = true;
            hitTransform = collision;

            for (int i = 0; i < cameraTransform.childCount; i++ ) {
                cameraTransform.GetChild(i).gameObject.SetActive(false);
            }

            invincibleFX.Stop(true);
            magnetFX.Stop(true);

            spotLight.gameObject.SetActive(false);

            shipRigidBody.isKinematic = true;
            shipRigidBody.DORotate(Vector3.zero, 0);
            explosion.transform.position = transform.position;
           
            Camera.main.fieldOfView = camFieldOfView;

            (StateMachineController.root as GameStateMachineController).Blink(0.1f, 0.5f);
            (StateMachineController.root as GameStateMachineController).ShowMovieLine(0.5f);

            Messenger.Send<GameEventTags>(GameEventTags.GAMEOVER, true);
             Messenger.Send<GameEventTags>(GameEventTags.ONGAMESTARTED, false, false);            
			GameManager.nearMiss = nearMissCount;
			GameManager.jumpCount = jumpCount;

            if (nearMissCount > playerData.maxNearMiss)
            {
                playerData.maxNearMiss = nearMissCount;
            }

            enableControl = false;
    
            GetKillShipSequence().Play();
        }
    }

    /// <summary>
    /// The camera drifts 20 units toward the side of the contact point relative to the object hit,
    /// or 20 when there is no collision. For example, a contact at x 5 on an object at x 0 gives
    /// 20. The ship hides 0.5 seconds in, and the camera move from 0.15 to 5.15 seconds sets when
    /// the final continue callback runs.
    /// </summary>
    private Sequence GetKillShipSequence()
    {
        float hitDirectionX = 0;
        float durationFactor = 0;
        AudioSource fallAudio;
        fallAudio = AudioManager.Allocate("Fall", "SFX_Main", true);
        hitDirectionX = hitTransform != null ? hitTransform.contacts[0].point.x > hitTransform.transform.position.x ? 20f :-20f : 20f;
        
        Sequence s = DOTween.Sequence();
		
		s.AppendCallback(() => explosion.Play(true)).AppendInterval(0.5f); //play explosion effect
		s.AppendCallback(() =>
            {
                fallAudio.Play();
                thurstSFX.Stop();
                thurstSFX = null;
                shipRigidBody.velocity = Vector3.zero;
                shipTransform.gameObject.SetActive(false);

            });   //Make ship invisible
        s.Insert(0f, Camera.main.DOShakePosition(1, 2, 50));
        s.Insert(0f, cameraTransform.parent.DOLocalMoveZ(-30, .2f).SetEase(Ease.InOutQuad));
        s.Insert(.15f, cameraTransform.parent.DOLocalMove(new Vector3(hitDirectionX ,cameraTransform.localPosition.y, shipTransform.localPosition.z - 30), 5).SetEase(Ease.InOutQuad));
        
        s.AppendCallback(()=>Messenger.Send<GameEventTags>(GameEventTags.SHOWCONTINUE, true));//show continue button
        return s;
    }    

    /// <summary>
    /// Keeps the camera handle aimed at the ship model while the game is over.
    /// </summary>
    private void DoLookAt() {
        Vector3 objSpaceLookAtVector = shipTransform.position;

        cameraTransform.parent.LookAt(objSpaceLookAtVector, Vector3.up);
    }

    /// <summary>
    /// Started by name so that StopCoroutine with the same string can cancel an earlier playback.
    /// </summary>
    public void ContinueGame()
    {
        StopCoroutine("PlaybackExplosion");
        StartCoroutine("PlaybackExplosion");

    }

    /// <summary>
    /// Rewinds the explosion by simulating ever-earlier times, 0.05 seconds per frame. Below 0.3
    /// the ship reappears with invincibility and the step drops to 0.008 for slow motion. From a
    /// time of 2, that is 34 fast frames, then about 38 slow ones.
    /// </summary>
    private IEnumerator PlaybackExplosion()
    {
        explosion.Clear(true);

        float time = explosion.time;
        float interval = 0.05f;
		cameraTransform.parent.DOLocalMove(cachedCamPos, 1.8f);
        AudioManager.Play("FallReverse", "SFX_Battle");

        while (time > 0)
        {           
            time -= interval;
            explosion.Simulate(time, true);
            
            if (time < .3f && !shipTransform.gameObject.activeSelf)
            {
                interval = 0.008f; //slow motion
                shipTransform.gameObject.SetActive(true);
                Invincible();
                
            }
            
            yield return null;
        }

        shipRigidBody.velocity = Vector3.zero;
        shipRigidBody.angularVelocity = Vector3.zero;
        isGameOver = false;
        explosion.Stop(true);
        enableControl = true;
    
        Messenger.Send<GameEventTags>(GameEventTags.ONGAMESTARTED, true, true);
       	Messenger.Send<RecordEvent>(RecordEvent.RESUMERECORD);
		ingameController.IsContinue = false;
	    ingameController.enemyController.SpawnEnemy(true);
        thurstSFX = AudioManager.Play("Thrusters", "SFX_Battle", true, .15f);
        ingameController.inGameStateController.ResumeBGM();
        shipRigidBody.isKinematic = false;
        windFx.Play(true);
        // Grants invincibility if the reveal step inside the loop did not.
        if (!isInvincible) Invincible();
    }

    /// <summary>
    /// Quest 5 needs three near misses in each of sectors 1 to 5, in order. A sector is tested only
    /// on frames with an active near miss. The counter resets when a sector clears, so the next
    /// sector cannot clear in the same frame.
    /// </summary>
    private void CheckQuest()
    {
        if(MonoSingleton<QuestManager>.Instance.questID == 5)
        {
            if(!GameManager.hasCompletedQuest)
            {
                if(!sector1Cleared)
                {
                    if(isNearMiss)
                        sector1Cleared = GameManager.sector == 1 && miss >= 3 ? true : false;
    
                    if(sector1Cleared)
                        miss = 0;
                }

                if(sector1Cleared && !sector2Cleared)
                {
                    if(isNearMiss)
                        sector2Cleared = GameManager.sector == 2 && miss >= 3 ? true : false;

                    if(sector2Cleared)
                        miss = 0;
                }

                if(sector1Cleared && sector2Cleared && !sector3Cleared)
                {
                    if(isNearMiss)
                        sector3Cleared = GameManager.sector == 3 && miss >= 3 ? true : false;
                
                    if(sector3Cleared)
                        miss = 0;
                }

                if(sector1Cleared && sector2Cleared && sector3Cleared && !sector4Cleared)
                {
                    if(isNearMiss)
                        sector4Cleared = GameManager.sector == 4 && miss >= 3 ? true : false;

                    if(sector4Cleared)
                        miss = 0;
                }

                if(sector1Cleared && sector2Cleared && sector3Cleared && sector4Cleared && !sector5Cleared)
                {
                    if(isNearMiss)
                        sector5Cleared = GameManager.sector == 5 && miss >= 3 ? true : false;

                    if(sector5Cleared)
                        miss = 0;
                }
            
                GameManager.hasCompletedQuest = sector1Cleared && sector2Cleared && sector3Cleared && sector4Cleared && sector5Cleared ? true : false;
            }
        }

        // Quest 11 completes on a frame when invincibility, boost and magnet are all active at
        // once.
        if(MonoSingleton<QuestManager>.Instance.questID == 11)
        {
            if(!GameManager.hasCompletedQuest)
            {
                GameManager.hasCompletedQuest = isInvincible && startBoost && isMagnet ? true : false;
            }
        }

        GameManager.isUsingMagnet = isMagnet; 
        
        // Quest 19 completes when GameManager.isKilled is set while the ship is jumping.
        if(MonoSingleton<QuestManager>.Instance.questID == 19)
        {
            if(!GameManager.hasCompletedQuest)
            {
                if(isJumping && GameManager.isKilled)
                {
                    GameManager.hasCompletedQuest = true;
                }
            }
        }

        // Quest 20 completes when kills equal the enemy count.
        if(MonoSingleton<QuestManager>.Instance.questID == 20)
        {
            if(!GameManager.hasCompletedQuest)
            {
                if(GameManager.kills == GameManager.enemyCount)
                {    
                    GameManager.hasCompletedQuest = true;
                }
            }
        }
    }
}
