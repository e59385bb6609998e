/*
 * An obstacle that slides its child 1300 units left or right along x once per enable, with the
 * direction and speed drawn from rand. It uses its own moveOnce flag instead of growOnce, and
 * Initialize draws new values each time it runs.
 */
using UnityEngine;
using DG.Tweening;

public class TiltingSphere : TiltingObstacle {
    Vector3 defaultScale;
    float movePos;
    float moveSpeed;
    bool moveOnce;

    public override void Awake() {
        base.Awake();
    }

    protected override bool Animate() {
        if (moveOnce || !obstacle.gameObject.activeSelf) {
            return false;
        }
        moveOnce = true;
        float destinationX = obstacle.transform.position.x + movePos;
        // SetSpeedBased turns moveSpeed into units per second, so 1300 units at 100 takes 13 s.
        obstacle.DOMoveX(destinationX, moveSpeed)
            .SetSpeedBased(true)
            .SetEase(Ease.Linear);
        return true;
    }

    protected override void Initialize() {
        base.Initialize();
        moveOnce = false;
        movePos = rand.Range(0, 2) == 0 ? -1300 : 1300;
        moveSpeed = rand.Range(70f, 150f);
    }
}
