/*
 * A base for obstacles that animate when something on the Player layer enters their trigger. Awake
 * takes the first child as the obstacle and seeds a FixedRandom, and OnEnable clears growOnce and
 * calls Initialize.
 */
using UnityEngine;
using DG.Tweening;

public class TiltingObstacle : Obstacle {
    public virtual void Awake() {
        obstacle = transform.GetChild(0);
        rand = new FixedRandom();
        rand.seed = seed;
    }

    void OnEnable() {
        growOnce = false;
        Initialize();
    }

    void OnTriggerEnter(Collider col) {
        if (col.gameObject.layer == LayerMask.NameToLayer("Player")) {
            Animate();
        }
    }

    protected virtual void Initialize() {
    }

    protected virtual bool Animate() {
        // Refuses a replay and an inactive child; otherwise it marks the run as played.
        if (growOnce || !obstacle.gameObject.activeSelf) {
            return false;
        }
        growOnce = true;
        return true;
    }
}
