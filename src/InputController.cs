/*
 * Turns touch or tilt input into a steering value and a side code each frame, and broadcasts them
 * through OnTapDirection. It also raises OnDoubleTap when a second finger lands soon after the
 * first. Update picks touch or tilt from the current control setting. Both paths reset xAxis and
 * status to zero first, so a frame with no input reports (0, 0). The touch path keeps the last
 * read touches and their start times in fields between frames.
 */
using UnityEngine;
using Bingo;

public class InputController : Controller
{
    public delegate void OnPress(float direction, int status);
    public delegate void OnSwipe();
    public delegate void OnDoublePress();
    public delegate void OnShipTurn(bool stop);

    public event OnPress OnTapDirection;
    public event OnSwipe OnSwipeJump;
    public event OnDoublePress OnDoubleTap;
    public event OnShipTurn OnShipTurning;

    private float tapThreshold = 0.05f;
    private float touchTime = 1f;
    private Touch touch1 = new Touch();
    private Touch touch2 = new Touch();
    private Vector3 direction = Vector3.zero;

    private float xAxis;
    /// <summary>
    /// Side code sent with xAxis: 0 is neutral, 1 is left (negative xAxis) and 2 is right (positive
    /// xAxis).
    /// </summary>
    private int status = 0;

    private bool isSwiped = false;
    private bool isTapped = false;

    private float touchTime1 = 0f;
    private float touchTime2 = 0f;

    private int touchCount = 0;

    /// <summary>
    /// Set when the two-finger branch runs and cleared only when touchCount drops to zero, so
    /// holding two fingers handles them on the first frame only.
    /// </summary>
    private bool fireOnce = false;

    // Use this for initialization
    void Start()
    {
        Input.multiTouchEnabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (SettingsController.CurrentControlMethod == SettingsController.ControlMethod.Tap)
        {
            DetectTouch();
        }
        else
        {
            DetectTilt();
        }
    }

    void DetectTouch()
    {
        touchCount = Input.touchCount;

        status = 0;
        xAxis = 0f;

        if (touchCount > 1 && !fireOnce)
        {
            touchTime += Time.deltaTime;
            OnDoubleTapped();
        }
        else if (touchCount == 1)
        {
            OnTap();
        }

        // touch1 and touch2 hold the most recently read touches, so ending either finger zeroes
        // this frame's output.
        if (touch1.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Ended)
        {
            status = 0;
            xAxis = 0f;
            touchTime = 0f;
        }

        if (touchCount == 0)
        {
            status = 0;
            xAxis = 0f;
            touchTime = 1f;
            fireOnce = false;
        }

        if (OnTapDirection != null)
        {
            OnTapDirection(xAxis, status);
        }
    }

    void DetectTilt()
    {
        status = 0;
        xAxis = 0f;

        if (Input.acceleration.x < -0.05f)
        {
            status = 1;
            // The Lerp starts from the zero set above, so the result is Time.deltaTime * 35
            // clamped to 1. At 60 fps that is about -0.58, and at 35 fps or slower it reaches -1.
            xAxis = Mathf.Lerp(xAxis, -1, Time.deltaTime * 35f);
        }
        else if (Input.acceleration.x > 0.05f)
        {
            status = 2;
            xAxis = Mathf.Lerp(xAxis, 1, Time.deltaTime * 35f);
        }
        else
        {
            status = 0;
            xAxis = 0f;
        }

        if (OnTapDirection != null)
        {
            OnTapDirection(xAxis, status);
        }
    }

    void OnTap()
    {
        touch1 = Input.GetTouch(0);
        if (touch1.phase == TouchPhase.Began)
        {
            touchTime1 = Time.time;
        }
        if (touch1.phase == TouchPhase.Began || touch1.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Stationary)
        {
            // A touch exactly on the centre column matches neither branch and leaves the output at
            // (0, 0).
            if (touch1.position.x < Screen.width / 2)
            {
                status = 1;
                xAxis = Mathf.Lerp(xAxis, -1, Time.deltaTime * 35f);
            }
            else if (touch1.position.x > Screen.width / 2)
            {
                status = 2;
                xAxis = Mathf.Lerp(xAxis, 1, Time.deltaTime * 35f);
            }

            isTapped = true;
        }
    }

    void OnDoubleTapped()
    {
        touchTime = 0f;
        fireOnce = true;
        touch1 = Input.GetTouch(0);
        touch2 = Input.GetTouch(1);

        if (touch1.phase == TouchPhase.Began)
        {
            touchTime1 = Time.time;
        }
        if (touch2.phase == TouchPhase.Began)
        {
            touchTime2 = Time.time;
        }
        // touchTime1 and touchTime2 change only when a touch begins, so this compares the latest
        // start of each finger. For example, a first finger at 10.00 s and a second at 10.25 s
        // gives 0.25, which fires.
        if (touchTime2 - touchTime1 <= 0.3f)
        {
            if (OnDoubleTap != null)
            {
                status = 0;
                xAxis = 0f;
                // Steering is reported as (0, 0) before OnDoubleTap is raised.
                OnTapDirection(xAxis, status);
                OnDoubleTap();
                touchTime = 0f;
            }
        }
    }

    /// <summary>
    /// Marks a swipe when a moving touch points almost straight up from its start point (normalized
    /// y at least 0.98). The flag and start point reset when that touch ends.
    /// </summary>
    void OnSwiped()
    {
        for (int index = 0; index < Input.touchCount; index++)
        {
            Touch touch = Input.GetTouch(index);
            if (touch.phase == TouchPhase.Began)
            {
                direction = touch.position;
            }
            if (touch.phase == TouchPhase.Moved)
            {
                Vector3 deltaPos = touch.position;
                Vector3 norm = (deltaPos - direction).normalized;
                if (norm.y >= 0.98f)
                {
                    isSwiped = true;
                }
            }
            if (touch.phase == TouchPhase.Ended)
            {
                if (isSwiped)
                {
                    isSwiped = false;
                    direction = Vector3.zero;
                }
            }
        }
    }
}
