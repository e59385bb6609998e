/*
 * Moves a hovering ship forward. `Update` reads the keys and the screen touches into shared
 * fields: `speed`, `jump` and `m_currTurn`. `FixedUpdate` turns those fields into physics forces
 * and a banking tilt of the child model. A forward raycast against layer 10 ends the run by
 * playing the explosion and hiding the model. It also sets `isend`, which stops all later physics
 * steps. The score text shows the ship's Z position.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ship : MonoBehaviour
{
    public float jumpForce;
    public ParticleSystem p_system;
    public ParticleSystem p_explosion;
    public float speed = 90;
    public float turnSpeed = 5;
    public Text t_score;

    public float hoverForce = 65;
    public float hoverHeight = 3.5f;
    public float rotateSpeed = 1;
    private float m_deadZone = 0.1f;
    float boostInterval = 1f;
    private float powerInput;
    private float turnInput;
    private Rigidbody rigidBody;
    private Transform ship;
    private float m_currTurn;
    bool isend;
    bool start;
    private float axis;
    private float boosTime;
    private bool startBoost;
    private bool jump;

    private float clamp;
    private float clamp2;



    void Awake()
    {
        rigidBody = GetComponent<Rigidbody>();
        ship = transform.GetChild(0);
    }

    private void Start()
    {
        boosTime = Time.time;
    }

    private void Update()
    {
        // Space raises `speed` to 500 for `boostInterval` seconds. If boost starts at t=3, the
        // first `Update` after t=4 drops it to 200, not back to the starting value.
        if (Input.GetKeyDown(KeyCode.Space) && !startBoost)
        {
            boosTime = Time.time;
            startBoost = true;
            speed = 500;
        }

        // `jump` is cleared only in `FixedUpdate`, once no ground lies within 50 units below.
        if (Input.GetKeyDown(KeyCode.Tab) && !jump)
        {
            jump = true;
        }

        if (startBoost && boosTime + boostInterval < Time.time)
        {
            speed = 200;
            startBoost = false;
        }

        powerInput = 1;

        // This is reset every frame, so with no touch the ship stops turning while `axis` keeps
        // its last value.
        m_currTurn = 0;
        for (int i = 0; i < Input.touchCount; ++i)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began || Input.GetTouch(i).phase == TouchPhase.Moved ||
                Input.GetTouch(i).phase == TouchPhase.Stationary)
            {
                // A touch on the left half eases `axis` toward -1 at a rate of 5 per second, and a
                // touch exactly at the middle leaves it unchanged. With deltaTime 0.02, `axis`
                // goes from 0 to -0.1 and then to -0.19. Because the value must be above the 0.1
                // dead zone, turning starts on the second frame.
                if (Input.GetTouch(i).position.x < Screen.width / 2)
                {
                    axis = Mathf.Lerp(axis, -1, Time.deltaTime * 5);
                }
                else
                    if (Input.GetTouch(i).position.x > Screen.width / 2)
                {
                    axis = Mathf.Lerp(axis, 1, Time.deltaTime * 5);
                }

                if (Mathf.Abs(axis) > m_deadZone)
                {
                    m_currTurn = axis;
                }
            }
            // Lifting any finger zeros `axis`, even while other touches remain.
            if (Input.GetTouch(i).phase == TouchPhase.Ended)
            {
                axis = 0;
            }

        }

        RaycastHit hit;
        // Looks 3 units ahead on layer 10 (mask 1 << 10). The `isend` check makes the explosion
        // play only once.
        if (Physics.Raycast(transform.position, transform.forward, out hit, 3, 1 << 10))
        {
            if (!isend)
            {
                p_explosion.transform.position = hit.point;
                p_explosion.Play();
                ship.gameObject.SetActive(false);
                Debug.Log("Hit it");
                isend = true;
            }
        }

        SetScore(transform.position.z);


    }

    void FixedUpdate()
    {
        if (isend)
        {
            return;
        }

        RaycastHit hit;
        // Hover force grows as the ground gets closer. With `hoverHeight` 3.5 and ground at 1.4,
        // heightPercent is 0.6 and the local upward acceleration is 0.6 × 65 × jumpForce/4.
        if (Physics.Raycast(transform.position, -Vector3.up, out hit, hoverHeight, 1 << 9))
        {
            float heightPercent = (hoverHeight - hit.distance) / hoverHeight;
            Vector3 appliedHoverForce = Vector3.up * heightPercent * hoverForce * (jumpForce / 4);
            rigidBody.AddRelativeForce(appliedHoverForce, ForceMode.Acceleration);
        }

        // With no ground within `hoverHeight` + 10, the ship is pushed down and levelled back
        // toward zero rotation, unless it is jumping.
        if (!Physics.Raycast(transform.position, -Vector3.up, out hit, hoverHeight + 10, 1 << 9))
        {
            if (!Physics.Raycast(transform.position, -Vector3.up, out hit, 50, 1 << 9))
            {
                jump = false;
            }

            if (!jump)
            {
                rigidBody.AddRelativeForce(-Vector3.up * (jumpForce / 4), ForceMode.Force);
                rigidBody.rotation = Quaternion.Lerp(rigidBody.rotation, Quaternion.Euler(Vector3.zero), Time.fixedDeltaTime * 5f);
            }
        }

        if (jump)
        {
            // The jump force is applied in world up on every step while `jump` is true.
            rigidBody.AddForce(Vector3.up * jumpForce, ForceMode.Force);
        }

        // The turn input gives a sideways force and the constant throttle gives a forward force,
        // both in the ship's local space.
        Vector3 dir = new Vector3(m_currTurn * turnSpeed, 0, powerInput * speed);
        rigidBody.AddRelativeForce(dir);

        if (m_currTurn != 0)
        {
            if (m_currTurn > 0)
            {

                clamp = 15;
                clamp2 = 50;

            }
            else if (m_currTurn < 0)
            {
                clamp = -15;
                clamp2 = -50;
            }
        }
        else
        {
            clamp = 0;
            clamp2 = 0;
        }

        // The model keeps a fixed 180° yaw and rolls 50° toward the turn side, easing back to 0
        // when there is no turn.
        Vector3 targetRot2 = new Vector3(0, 180, clamp2);

        ship.localRotation = Quaternion.Lerp(ship.localRotation, Quaternion.Euler(targetRot2), Time.fixedDeltaTime * 5f);

    }

    void SetScore(float score)
    {
        // The Z position is rounded and shown with group separators from the current culture, so
        // 12345.6 is shown as "12,346".
        t_score.text = string.Format("{0:n0}", Mathf.RoundToInt(score));
    }

}
