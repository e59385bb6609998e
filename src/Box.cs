/*
 * Recycles one obstacle ahead of the ship. Once the ship has gone zoffset beyond the box, Update
 * respawns it at a random spot past the fog; otherwise it runs one-shot DOTween falls, growths,
 * slides or topples when the gap to the ship enters a distance window. Each respawn picks the
 * obstacle type and a random scale, shows the matching child and applies the pending box type.
 * Messenger events change the pending type, obstacle type, visibility and spacing radius for later
 * respawns and checks. Initialize must run first, because Update does nothing until shipTransform
 * is set.
 */
using Bingo;
using DG.Tweening;
using UnityEngine;

public class Box : MonoBehaviour
{
    [HideInInspector]
    public Transform shipTransform;

    [HideInInspector]
    public BoxType boxType;

    [HideInInspector]
    public ObstacleType obstacleType;

    /// <summary>
    /// Pending box type from CHANGELEVEL, copied into boxType at the next respawn;
    /// cachedobstacleType is the event-chosen type, and Combination1 there makes each respawn pick
    /// obstacleType anew.
    /// </summary>
    BoxType newBoxType;
    ObstacleType cachedobstacleType;

    /// <summary>
    /// While true, respawned children are left hidden; it starts true, Predefine spawns set it back
    /// to true, and only a STOPOBJECTRESPAWN event carrying false makes new spawns visible.
    /// </summary>
    bool stopObjectRespawn = true;

    Transform box;

    Vector3 position;

    Vector3 defaultScale;

    Quaternion defaultRotation;

    float normalRadius = 200;

    float rectangleRadius = 200;

    /// <summary>
    /// Both are overwritten by SetDistanceRange on every animated frame.
    /// </summary>
    float minDistance = 300;

    float maxDistance = 350;

    /// <summary>
    /// Both how far the ship must pass the box before a respawn and the nearest spawn distance
    /// ahead.
    /// </summary>
    float zoffset;

    float xOffset = 1300;

    /// <summary>
    /// One-shot flags set at respawn and cleared when their tween starts, so each animation plays
    /// at most once per spawn.
    /// </summary>
    bool fallOnce;

    bool moveOnce;

    bool growOnce;

    GameObject obstacle;

    /// <summary>
    /// The child shown at the last respawn, hidden and rescaled at the next one.
    /// </summary>
    GameObject prevObstacle;

    public void Initialize(Transform ship, BoxType type, ObstacleType obstacle, float obstacleRadius)
    {
        box = transform;
        defaultScale = box.localScale;
        defaultRotation = box.rotation;
        position = box.position;
        shipTransform = ship;
        boxType = type;
        newBoxType = type;
        obstacleType = cachedobstacleType = obstacle;
        box.localScale = defaultScale;
        normalRadius = obstacleRadius;
        rectangleRadius = normalRadius + 100;
        // Example: a fog end distance of 2000 gives zoffset 2600.
        zoffset = RenderSettings.fogEndDistance + 600;
        stopObjectRespawn = true;

        SpawnObstacle();
        this.obstacle = box.GetChild((int)obstacleType).gameObject;
        CheckObstaclePosition();

        // Each handler casts args[0] to a fixed type, so every event must be sent with an argument
        // of that type.
        Messenger.AddListener<GameEventTags>(GameEventTags.CHANGELEVEL, OnChangeLevel);
        Messenger.AddListener<GameEventTags>(GameEventTags.CHANGEOBSTACLE, OnChangeObstacle);
        Messenger.AddListener<GameEventTags>(GameEventTags.STOPOBJECTRESPAWN, OnStopObjectRespawn);
        Messenger.AddListener<GameEventTags>(GameEventTags.CHANGEOBJECTRADIUS, OnChangeObjectRadius);
    }
    void OnChangeLevel(params System.Object[] args)
    {
        newBoxType = (BoxType)args[0];
    }

    void OnChangeObstacle(params System.Object[] args)
    {
        obstacleType = cachedobstacleType = (ObstacleType)args[0];
    }

    void OnStopObjectRespawn(params System.Object[] args)
    {
        stopObjectRespawn = (bool)args[0];
    }

    void OnChangeObjectRadius(params System.Object[] args)
    {
        normalRadius = (float)args[0];
        rectangleRadius = normalRadius + 100;
    }


    // Update is called once per frame
    void Update()
    {
        if (shipTransform != null)
        {
            // Example: with zoffset 2600, a box at z 1000 respawns once the ship passes z 3600.
            if (shipTransform.position.z > box.position.z + zoffset)
            {
                SpawnObstacle();
            }
            else
            {
                AnimateObstacle();
            }
        }
    }

    void SpawnObstacle()
    {
        // Completing first snaps any running fall, slide or scale to its end state before the box
        // moves.
        box.DOKill(true);
        box.DOKill(); // completing the cylinder's scale loop starts its next step
        // Runs before positioning, so obstacleType, defaultScale and boxType below already hold
        // this spawn's values.
        UpdateObstacleType();
        
        // With zoffset 2600 the box lands 2600 to 4680 units ahead and up to 1300 to either side.
        position = shipTransform.position + shipTransform.forward * Random.Range(zoffset, zoffset * 1.8f);
        position += shipTransform.right * Random.Range(-xOffset, xOffset);
        position.y = obstacleType == ObstacleType.Sphere ? 0 : -5;

        if (boxType == BoxType.Default)
        {
            box.position = position;
            box.localScale = defaultScale;
            box.rotation = defaultRotation;
        }
        else if (boxType == BoxType.Growing)
        {
            // Starts from the current scale; only y is changed below, and AnimateGrow later raises
            // it to defaultScale.y.
            Vector3 localScale = box.localScale;

            // When reached from Update the ship is already more than zoffset past in z, so the
            // distance test holds and the 50% roll alone decides; it reads the old position,
            // before the move below.
            if (Vector3.Distance(box.position, shipTransform.position) > zoffset && Random.Range(0, 100) < 50)
            {
                if (obstacleType == ObstacleType.Sphere)
                {
                    // The sphere starts 700 up and drops to 0 in AnimateFalling.
                    position.y = 700;
                    fallOnce = true;
                }
                else
                {
                    localScale.y = 0;
                    growOnce = true;
                }
            }

            if (obstacleType == ObstacleType.Cylinder)
            {
                // Cylinders always start flat so their grow-and-shrink loop begins from zero.
                localScale.y = 0;
                growOnce = true;
            }


            box.localScale = localScale; // growing from down
            box.rotation = defaultRotation;
            box.position = position;
        }
        else if (boxType == BoxType.Tilted)
        {
            // Integer Random.Range excludes its max, so the angle is -20 to 19 degrees, used on
            // all three axes.
            float angle = Random.Range(-20, 20);
            if (obstacleType == ObstacleType.Sphere || obstacleType == ObstacleType.Rectangle)
            {
                moveOnce = true;
            }
            else
            {
                box.rotation = Quaternion.Euler(new Vector3(angle, angle, angle));
            }

            position.y = obstacleType == ObstacleType.Sphere ? 0 : -10;

            if (Vector3.Distance(box.position, shipTransform.position) > zoffset && Random.Range(0, 100) < 30 && obstacleType == ObstacleType.Rectangle)
            {
                // A y of exactly -2 marks this rectangle for the topple in AnimateMovement; the
                // mirrored x scale picks the side, and ActivateCurrentObstacle resets it to one at
                // the next respawn.
                position.y = -2;
                // move left or right depending on direction of rotation
                float tiltSide = Random.Range(0, 2) == 0 ? -1 : 1;
                obstacle.transform.localScale = new Vector3(tiltSide, 1, 1);
            }

            box.position = position;
            box.localScale = defaultScale;

        }
    }

    void AnimateObstacle()
    {
        // Positive while the box is still ahead of the ship.
        float dist = box.position.z - shipTransform.position.z;
        SetDistanceRange();

        // Cylinders start their scale loop on the first frame they are visible, at any distance.
        if(obstacleType == ObstacleType.Cylinder)
        {
            AnimateGrow();
        }

        // Example windows: a sphere acts at a gap of 900 to 1100, most types at 600 to 800, and a
        // tilted rectangle at 800 to 1050.
        if (dist > minDistance && dist < maxDistance)
        {
            switch (boxType)
            {
                case BoxType.Growing:
                    // sphere
                    if (obstacleType == ObstacleType.Sphere)
                    {
                        Vector3 pos = box.position;
                        pos.y = 0;
                        AnimateFalling(pos.y);
                    }
                    // reactangles
                    else if(obstacleType != ObstacleType.Cylinder)
                    {
                        AnimateGrow();
                    }
                    break;
                case BoxType.Tilted:
                    if (obstacleType == ObstacleType.Sphere || obstacleType == ObstacleType.Rectangle)
                    {
                        AnimateMovement();
                    }
                    break;
            }

        
        }

        // While the box is more than zoffset ahead it keeps being pushed from neighbours, which
        // also zeroes a rectangle's first child; once closer, that child sits at x -4.
        if (shipTransform.position.z + zoffset < box.position.z)
        {
            CheckObstaclePosition();
        }
        else
        {
            if (obstacleType == ObstacleType.Rectangle)
            {
                obstacle.transform.GetChild(0).localPosition = new Vector3(-4, 0, 0);
            }
        }
    }

    void SetDistanceRange()
    {
        minDistance = obstacleType == ObstacleType.Sphere ? 900 : 600;
        maxDistance = obstacleType == ObstacleType.Sphere ? 1100 : 800;
        if(obstacleType == ObstacleType.Rectangle && boxType == BoxType.Tilted)
        {
            minDistance += 200;
            maxDistance += 250;
        }
    }

    void UpdateObstacleType()
    {
        float r = 0;
        // Random.Range(0, 2) yields 0 or 1, so Combination1 picks at random between the first two
        // enum values.
        if(cachedobstacleType == ObstacleType.Combination1)
        {
            obstacleType = (ObstacleType)Random.Range(0, 2);
        }
        // Integer ranges exclude the max: a box gets x 3-6, y 15-34, z 3-5, and rectangles mix an
        // integer width with float height and depth. Types without a case keep the previous
        // defaultScale.
        switch (obstacleType)
        {
            case ObstacleType.Box:
                defaultScale = new Vector3(Random.Range(3, 7), Random.Range(15, 35), Random.Range(3, 6));
                break;
            case ObstacleType.Cone:
                r = Random.Range(6, 12);
                defaultScale = new Vector3(r, Random.Range(15, 35), r);
                break;
            case ObstacleType.Sphere:
                defaultScale = Vector3.one * Random.Range(5, 25);
                break;
            case ObstacleType.Rectangle:
                defaultScale = new Vector3(Random.Range(4, 8), Random.Range(10f, 20f), Random.Range(0.5f, 1f));
                break;
            case ObstacleType.Cylinder:
                r = Random.Range(4, 8);
                defaultScale = new Vector3(r, Random.Range(15, 35), r);
                break;
        }

        ActivateCurrentObstacle();
    }

    void ActivateCurrentObstacle()
    {
        // Hides the last child, restores its scale (undoing a rectangle's mirror) and clears any
        // tilt or topple on the box.
        if(prevObstacle != null)
        {
            prevObstacle.SetActive(false);
            prevObstacle.transform.localScale = Vector3.one;
            box.eulerAngles = Vector3.zero;
        }

        // Predefine shows no child: respawning stops, and obstacle still refers to the just-hidden
        // child, so it stays off.
        if(obstacleType == ObstacleType.Predefine)
        {
            stopObjectRespawn = true;
        }
        else
        {
            // The enum value is used as the child index, so the children's order must match
            // ObstacleType.
            obstacle = transform.GetChild((int)obstacleType).gameObject;
        }
        
        obstacle.SetActive(!stopObjectRespawn);
        prevObstacle = obstacle;

        // The pending level type is applied here, before SpawnObstacle reads boxType.
        boxType = newBoxType;
    }

    public void CheckObstaclePosition()
    {
        // check for nearby objects so we dont spawn close to one another
        float radius = obstacleType == ObstacleType.Rectangle || obstacleType == ObstacleType.Cone ?
            rectangleRadius : normalRadius;

        // Only colliders on layer 10 count; rectangles and cones search with the radius plus 100.
        Collider[] colliders = Physics.OverlapSphere(box.position, radius, 1 << 10);
        if (obstacleType == ObstacleType.Rectangle)
        {
            obstacle.transform.GetChild(0).localPosition = Vector3.zero;
        }

        if (colliders.Length > 0)
        {
            // Averages the neighbours' positions at the box's height and pushes the box straight
            // away from that centre by 5000 units per second of frame time, about 83 units at 60
            // fps; if the centre equals the box position the direction is zero and nothing moves.
            Vector3 sum = new Vector3();
            int result = 0;

            for (int i = 0; i < colliders.Length; i++)
            {
                sum += colliders[i].transform.position;

                result++;
            }

            if (result > 0)
            {
                sum /= result;
            }

            sum.y = box.position.y;
            Vector3 dir = (box.position - sum).normalized * Time.deltaTime * 5000f;
            box.position += dir;
        }
    }

    void AnimateFalling(float yPos)
    {
        // A hidden obstacle returns before fallOnce is cleared, so the fall can still start on a
        // later frame in the window.
        if (!fallOnce || !obstacle.activeSelf)
            return;

        Ease ease = obstacleType == ObstacleType.Sphere ? Ease.InQuint : Ease.InCubic;
        fallOnce = false;
        box.DOMoveY(yPos, 0.8f).SetEase(ease).OnComplete(FallingComplete);
    }

    void FallingComplete()
    {
        // Effects play only if the sphere is still active when the 0.8-second drop ends; running
        // camera tweens are completed before the new shake.
        if(obstacleType == ObstacleType.Sphere && obstacle.activeSelf)
        {
            // play particles
            obstacle.transform.GetChild(0).GetComponent<ParticleSystem>().Play();

            // sound here
            AudioManager.Play("SphereFall", "SFX_Battle", false, 0.1f);
            // do shake
            Camera.main.DOKill(true);
            Camera.main.DOShakeRotation(0.1f, new Vector3(2f, 0.5f, 0), 10, 90);
        }
    }

    void AnimateMovement()
    {
        if (!moveOnce || !obstacle.activeSelf)
            return;

        moveOnce = false;
        float xPos = xOffset;
        int direction = Random.Range(0, 2);
        float move = direction == 0 ? -xPos : xPos;
        // SetSpeedBased makes this units per second, so sliding 1300 takes about 8.7 s at 150 and
        // 18.6 s at 70.
        float time = Random.Range(70.0f, 150);
        // A mirror scale x of 1 topples to -90 degrees about z, and -1 topples to +90.
        float yRot = obstacle.transform.localScale.x == 1 ? -90 : 90;

        if (obstacleType == ObstacleType.Sphere)
        {
            box.DOMoveX(box.position.x + move, time).SetSpeedBased().SetEase(Ease.Linear);
        }
        else if (obstacleType == ObstacleType.Rectangle)
        {
            // Only rectangles spawned at y exactly -2 topple; other tilted rectangles just use up
            // moveOnce.
            if(box.position.y == -2)
            {
                box.DORotate(new Vector3(0, 0, yRot), 0.6f, RotateMode.Fast).SetEase(Ease.InQuad);
                Camera.main.DOKill(false);
                Camera.main.DOShakeRotation(0.2f, new Vector3(1.5f, 0.2f, 0), 10, 90);
            }
        }
    }

    void AnimateGrow()
    {
        if (!growOnce || !obstacle.activeSelf)
            return;

        growOnce = false;

        // Cylinders enter the endless loop; other types rise once from y scale 0 over 0.2 s.
        if(obstacleType == ObstacleType.Cylinder)
        {
            DoScaleAnim();
        }
        else
        {
            // animate
            box.DOScaleY(defaultScale.y, 0.2f).SetEase(Ease.OutQuad);
        }
        

    }

    void DoScaleAnim()
    {
        // With RedoScale this forms a loop of 0.25 s wait, 0.6 s grow, 0.25 s wait and 0.6 s
        // shrink, about 1.7 s per cycle, until SpawnObstacle kills the tweens.
        box.DOScaleY(defaultScale.y, 0.6f).SetEase(Ease.OutQuart).OnComplete(RedoScale).SetDelay(0.25f);
    }

    void RedoScale()
    {
        box.DOScaleY(0, 0.6f).SetEase(Ease.OutQuart).OnComplete(DoScaleAnim).SetDelay(0.25f);
    }



}
