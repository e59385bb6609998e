/*
 * Base class for trigger obstacles: Awake finds the child that moves and seeds rand, each enable
 * resets the obstacle, and a Player-layer collider entering the trigger starts Animate.
 */
using UnityEngine;

public class GrowingObstacle : Obstacle
{
    public virtual void Awake()
    {
        obstacle = transform.GetChild(0);
        rand = new FixedRandom();
        rand.seed = seed;
    }

    void OnEnable()
    {
        growOnce = false;
        Initialize();
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            Animate();
        }
    }

    protected virtual void Initialize()
    {
    }

    protected virtual bool Animate()
    {
        if (growOnce || !obstacle.gameObject.activeSelf)
        {
            return false;
        }
        // After this, later triggers return false until OnEnable (or GrowingBox's reset) clears the flag.
        growOnce = true;
        return true;
    }
}
