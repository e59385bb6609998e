/*
 * Drives a hovering ship. Update turns keyboard and axis input into currentTurn, which banks the
 * ship model and tilts the camera, and FixedUpdate turns the same value into rigidbody velocity.
 * FixedUpdate casts rays straight down against the floor, floating-floor and ramp layers to hold
 * the ship near hoverHeight, add extra gravity, update the jump, hang and landing flags, and
 * trigger Jump. Initialize, run from Awake, must come first because it looks up the camera, the
 * ship child and the rigidbody.
 */
using DG.Tweening;
using UnityEngine;

public class ShipTest : MonoBehaviour {
    [HideInInspector]
    public Transform shipTransform;
    [HideInInspector]
    public Rigidbody shipRigidBody;
    private float currentTurn;
    private Transform cameraTransform;
    private Vector3 startPosition;
    private Vector3 cameraPosition;

    private float turnDirection;
    private float turnSpeed;

    private float maxTurnSpeed;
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

    private float boostSpeed;

    private float speed;
    private float cachedSpeed;

    private float slowdownSpeed;

    private float clampRotation;

    private bool isJumping;
    private bool isInvincible;
    private bool isMagnet;
    private bool startBoost;
    private bool isGoingDown;
    private bool isHanging;
    private bool isSlowingDown;
    private bool isTurning;
    private bool isAutoFire;

    private ParticleSystem explosion;
    private ParticleSystem invincibleFX;
    private ParticleSystem magnetFX;
    private ParticleSystem orbFX;
    private ParticleSystem shipGlowFX;
    private ParticleSystem fireFX;

    private bool isGameOver;

    private float boostTime;
    private float invincibleTime;
    private float magnetTime;
    private float autoFireTime;
    private float nearMissCount;
    private float jumpCount;

    private bool startRotate = false;
    private bool isTurnRight;
    private bool isTurnLeft;
    private bool isLanding;
    private int turnStatus;

    public bool stopRotate = false;
    bool isMaxRotaion;

    public bool enableControl { get; set; }

    private float camFieldOfView;
    private BoxCollider boxCollider;
    private float pressTime;
    private Vector3 cachedCamPos;
    private Collision hitTransform;
    private float hitDistance;
    private float rotation;
    private float shipXrotation;
    private float turnTime;
    private AudioSource thurstSFX;
    private bool isNearMiss;
    private Light spotLight;

    PlayerData playerData;
    InGameStateMachineController ingameController;
    ShipModel shipModel;

    public AnimationCurve timeScaleCurve;
    private float deadZone = 0.1f;
    private float offestHeight = 10f;
    private int floorLayer = 1 << 9;
    private int rampLayer = 1 << 16;
    private int floatingFloorLayer = 1 << 17;
    private int enemyLayer = 1 << 20;

    float accelerationRate = 200;
    float turnInterval = 2;

    void Awake() {
        Initialize();
    }

    /// <summary>
    /// Initialize ship values and parameters
    /// </summary>
    public void Initialize() {
        // Requires a CameraHandle/Camera descendant and the ship model as the first child; if the
        // path is missing, Find returns null and reading .transform throws.
        cameraTransform = transform.Find("CameraHandle/Camera").transform;
        shipTransform = transform.GetChild(0);
        shipRigidBody = GetComponent<Rigidbody>();
        boxCollider = GetComponent<BoxCollider>();

        turnSpeed = 450;
        jumpForce = 600f;

        hoverForce = 100f;
        hoverHeight = 8f;
        rotateSpeed = 10f;
        speed = 600f;
        jumpHeight = 200f;
        maxTurnSpeed = turnSpeed + 500;
        cachedTurnSpeed = turnSpeed;
        isGameOver = false;
        shipXrotation = 0;
        Debug.Log("Ship Initialized");
    }

    void Update() {
        currentTurn = 0;
        clampRotation = 0;
        // status is reset here and not changed later in this method, so Update always passes 0 to
        // Turn, which clears turnStatus.
        status = 0;
        // A sets 1 and D sets 2, so D wins when both are held; a Horizontal axis value beyond the
        // dead zone then overrides either.
        if (Input.GetKey(KeyCode.A)) {
            currentTurn = 1;
        }
        if (Input.GetKey(KeyCode.D)) {
            currentTurn = 2;
        }
        Turn(Input.GetAxis("Horizontal"), status);

        if (Mathf.Abs(turnDirection) > deadZone) {
            currentTurn = turnDirection;
        }

        

        // Values strictly inside (0, 1) or (-1, 0) mark a partial turn, and values at or beyond
        // ±0.99 count as full. For example, axis 0.5 sets isTurnRight, while key A (1) sets
        // isMaxRotaion.
        isTurnLeft = currentTurn > -1 && currentTurn < 0 ? true : false;
        isTurnRight = currentTurn > 0 && currentTurn < 1 ? true : false;
        isMaxRotaion = currentTurn <= -0.99f || currentTurn >= 0.99f ? true : false;

        Vector3 currentShipRotation = shipTransform.rotation.eulerAngles;
        // Bank target on z: -310 degrees equals +50, so the ship banks 50 degrees one way or the
        // other, and with no input the target is 0, which levels the model.
        if (currentTurn != 0) {
            if (currentTurn > 0) {
                clampRotation = -310;
            }
            else if (currentTurn < 0) {
                clampRotation = 310;
            }
        }

        // A full turn adds to turnTime, and anything less resets it, so a full turn must be held
        // without a break to arm the spin.
        if (isMaxRotaion) {
            StartTurnTime();
        }
        else {
            turnTime = 0;
        }

        // Fires on the first frame after an armed full turn drops below ±0.99. rotateZ is 410 =
        // 360 + 50 (or 460 when turnStatus is set) added to the current z. FastBeyond360 keeps the
        // whole revolution instead of taking the shortest path.
        if (!isMaxRotaion && startRotate) {
            float rotateZ = 0;
            if (turnStatus == 2) {
                rotateZ = 460f;
            }
            else if (turnStatus == 1) {
                rotateZ = -460f;
            }
            else if (isTurnRight) {
                rotateZ = -410f;
            }
            else if (isTurnLeft) {
                rotateZ = 410f;
            }
            Debug.Log("Stop Rotate " + rotateZ);
            Vector3 end = new Vector3(currentShipRotation.x, 180, currentShipRotation.z + rotateZ);
            shipTransform.DOLocalRotate(end, 0.5f, RotateMode.FastBeyond360)
                .OnComplete(() => { stopRotate = false; clampRotation = currentShipRotation.z; });
            startRotate = false;
            stopRotate = true;
        }
        Vector3 lockRot = new Vector3(currentShipRotation.x, 180, clampRotation);        
        // Each frame the model moves deltaTime * 5 of the remaining angle toward the target, about
        // 8% at 60 fps.
        shipTransform.localRotation = Quaternion.Lerp(shipTransform.localRotation, Quaternion.Euler(lockRot), Time.deltaTime*5);

        Vector3 camRot = new Vector3(0f, 0f, currentTurn * -3f);
        cameraTransform.rotation = Quaternion.Lerp(cameraTransform.rotation, Quaternion.Euler(camRot), Time.deltaTime * 5);

    }

    void FixedUpdate() {
        if (isGameOver) {
            return;
        }

        if (shipRigidBody) {
            RaycastHit hit;
            Vector3 newVelocity = shipRigidBody.velocity;

            // Hover spring: within hoverHeight (8) the upward push grows as the floor gets closer.
            // At distance 2 the factor is (8 - 2) / 8 = 0.75, which gives an acceleration of 75
            // with hoverForce 100.
            bool isHoveringFloor = Physics.Raycast(transform.position, -Vector3.up, out hit, hoverHeight, floorLayer);
            if (isHoveringFloor) {
                float force = (hoverHeight - hit.distance) / hoverHeight;
                Vector3 floorForce = Vector3.up * force * hoverForce;
                // Touching down while descending from a jump, or while still flagged as hanging,
                // clears every airborne flag, sets vertical speed to 8 - 5 = 3 and levels the
                // model; the hover force is skipped for that step.
                if ((isJumping && isGoingDown) || isHanging) {
                    isJumping = false;
                    isGoingDown = false;
                    isHanging = false;
                    isLanding = false;
                    newVelocity.y = hoverHeight - 5f;
                    shipTransform.DOLocalRotate(new Vector3(0, 180, 0), 0.5f);
                }
                else {
                    shipRigidBody.AddRelativeForce(floorForce, ForceMode.Acceleration);
                }
            }
            else {
                if (!isHanging) {
                    // Extra gravity while off the floor and not hanging: with gravity -9.81, a
                    // fixedDeltaTime of 0.02 and timeScale 1, this adds about -9.8 to vertical
                    // velocity every step.
                    newVelocity.y += Physics.gravity.y * Time.fixedDeltaTime * Time.timeScale * 50;
                }
            }

            bool isHoveringFloating = Physics.Raycast(transform.position, -Vector3.up, out hit, hoverHeight, floatingFloorLayer);
            if (isHoveringFloating) {
                // Being over a floating floor sets isHanging, which turns off the extra gravity
                // above so the ship rides on this surface's hover force.
                if (!isHanging) {
                    isHanging = true;
                }
                float force = (hoverHeight - hit.distance) / hoverHeight;
                Vector3 floatingForce = Vector3.up * force * hoverForce;
                if (isJumping && isGoingDown) {
                    isJumping = false;
                    isGoingDown = false;
                    newVelocity.y = hoverHeight;
                }
                else {
                    shipRigidBody.AddRelativeForce(floatingForce, ForceMode.Acceleration);
                }
            }
            else {
                // If no floating floor lies within 120 units and the ship was hanging, it becomes
                // a descending jump with a 10-degree tilt. If a floating floor lies below but
                // beyond hoverHeight, gravity with a factor of 60 pulls the ship down.
                bool isHittingFloor = Physics.Raycast(transform.position, -Vector3.up, out hit, 120f, floatingFloorLayer);
                if (!isHittingFloor) {
                    if (isHanging) {
                        isGoingDown = true;
                        isJumping = true;
                        isHanging = false;
                        isLanding = false;
                        shipTransform.DOLocalRotate(new Vector3(-10, 180, 0), 0.3f);
                    }
                }
                else {
                    newVelocity.y += Physics.gravity.y * Time.fixedDeltaTime * Time.timeScale * 60;
                }
            }


            bool isHittingFloorLow = Physics.Raycast(transform.position, -Vector3.up, out hit, jumpHeight, floorLayer);
            if (!isHittingFloorLow) {
                isGoingDown = true;
            }

            // Once per jump, coming within 130 units of the floor plays the landing tilt;
            // touchdown clears isLanding so the next jump can play it again.
            if (isHittingFloorLow && isJumping && hit.distance < 130f && !isLanding) {
                isLanding = true;
                shipTransform.DOLocalRotate(new Vector3(-10, 180, 0), 0.5f);
            }


            //If the ship has boosted, increase the turn speed to maximum
            if (startBoost) {
                turnSpeed = maxTurnSpeed;
            }
            //Accelerate left and right by the turnSpeed based on
            //the direction, up to the pre-defined maximum speed
            else {
                // Released: restore the base speed and reset the ramp. Held: each step adds more
                // as press time grows. For example, after 0.1 s at rate 250 a step adds 50, until
                // the speed is clamped at 950.
                if(currentTurn == 0) {
                    turnSpeed = cachedTurnSpeed;
                    pressTime = 0;
                    accelerationRate = 250;
                }
                else {
                    pressTime += Time.fixedDeltaTime * Time.timeScale;
                    turnSpeed += accelerationRate * pressTime*2;
                    turnSpeed = Mathf.Clamp(turnSpeed, 0, maxTurnSpeed);
                }
            }

            bool isJumpingRamp = Physics.Raycast(transform.position, -Vector3.up, out hit, hoverHeight, rampLayer);
            if (isJumpingRamp) {
                Jump();
            }

            //Accelerate forward to the preset speed
            float newValue = turnSpeed * currentTurn;
            // Forward speed is fixed and overwrites the z velocity: 600 * 0.02 * 50 = 600 at
            // timeScale 1, and 300 at timeScale 0.5.
            newVelocity.z = speed * Time.fixedDeltaTime * Time.timeScale * 50;
            // Lateral velocity closes 0.08 of the gap to turnSpeed * currentTurn each step at
            // timeScale 1; key D's value of 2 doubles the target.
            newVelocity.x = Mathf.Lerp(newVelocity.x, newValue, Time.fixedDeltaTime * Time.timeScale * 4);

            //Apply new velocity to the ship
            shipRigidBody.velocity = newVelocity;

            //Always try to rotate the ship to have 0 angle to keep it horizontal
            shipRigidBody.rotation = Quaternion.Lerp(shipRigidBody.rotation, Quaternion.Euler(Vector3.zero), Time.fixedDeltaTime * Time.timeScale * 10);
        }
    }

    int status = 0;
    /// <summary>
    /// Make the ship jump (If the player has jump pick up)
    /// </summary>
    public void Jump() {
        // Applies an upward impulse of 600, then tilts the model 10 degrees on x over 0.3 s.
        // isJumping becomes true only when that tilt ends, and the model then eases level over 0.5
        // s.
        if (!isJumping) {
            shipRigidBody.AddRelativeForce(Vector3.up * jumpForce, ForceMode.Impulse);
            Sequence anim = DOTween.Sequence().Append(
                shipTransform.DOLocalRotate(new Vector3(10, 180, 0), 0.3f)
                .OnComplete(() => isJumping = true)
                ).Append(shipTransform.DOLocalRotate(new Vector3(0, 180, 0), 0.5f));
            Debug.Log("jumping");
        }
    }

    /// <summary>
    /// Adds frame time toward turnInterval (2 s) only while no spin is armed; reaching it sets
    /// startRotate and restarts the count.
    /// </summary>
    private void StartTurnTime() {
        if (!startRotate) {
            turnTime += Time.deltaTime;
            if (turnTime >= turnInterval) {
                Debug.Log("Start");
                startRotate = true;
                turnTime = 0f;
            }
        }
    }

    /// <summary>
    /// Start turning the ship by passing a <paramref name="direction"/>.
    /// Pass it 0 to stop the turn.
    /// </summary>
    /// <param name="direction"></param>
    public void Turn(float direction, int status) {
        // Direction 0 restores the base turnSpeed at once, and a nonzero status selects the
        // 460-degree spin in Update.
        turnDirection = direction;
        turnStatus = status;
        if (direction == 0) turnSpeed = cachedTurnSpeed;
        isTurning = status == 0 ? false : true;
    }

}
