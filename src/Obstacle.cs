/*
 * Holds state shared by trigger obstacles: the seed, the used-once flag, the moving child and the
 * random source.
 */
using Bingo;
using UnityEngine;

public class Obstacle : EMonoBehaviour
{
    public ulong seed;

    protected bool growOnce;

    protected Transform obstacle;

    protected FixedRandom rand;

    void Awake()
    {
        collider.enabled = false;
    }

    void Start()
    {

    }
}
