/*
 * An obstacle that starts rolled onto its side and, on Animate, rotates to (0, 90, 0), waits five
 * seconds and resets. Awake stores a signed x scale from isBackTilt, sets the side roll from the
 * sign of the scale, and caches that as the default rotation. Initialize reapplies that scale and
 * rotation.
 */
using UnityEngine;
using DG.Tweening;

public class TiltingRectangle : TiltingObstacle {
    Vector3 defaultScale;
    float tiltSide;
    float movePos;
    float moveSpeed;
    bool moveOnce;

    float scale;

    Quaternion defaultRotation;

    public bool isBackTilt = true;

    public float time = 0.6f;
    public bool isLinear;
    public bool hasShake;

    Sequence anim;

    public override void Awake() {
        base.Awake();
        scale = (isBackTilt) ? obstacle.localScale.x * 1 : obstacle.localScale.x * -1;
        // The roll uses the scale before Initialize flips it: a positive x scale gives +90 on z
        // and a negative one -90.
        float sideRot = (obstacle.localScale.x > 0) ? 90 : -90;
        obstacle.localEulerAngles = new Vector3(0, 90, sideRot);
        defaultRotation = obstacle.rotation;
    }

    protected override bool Animate() {
        if (!base.Animate()) return false;
        anim = DOTween.Sequence();
        anim.Append(
            obstacle.DORotate(new Vector3(0, 90, 0), time)
            .SetEase(isLinear ? Ease.Linear : Ease.InQuad)
            ).AppendCallback(() => {
                if (hasShake) {
                }
                })
            .AppendInterval(5f)
            .AppendCallback(() => Reset());
        return true;
    }

    void Reset() {
        // Clearing growOnce lets the base Animate allow the next trigger.
        growOnce = false;
        Initialize();
        anim.Kill();
    }

    protected override void Initialize() {
        // Scale box
        base.Initialize();
        Vector3 s = obstacle.localScale;
        obstacle.localScale = new Vector3(scale, s.y, s.z);
        obstacle.rotation = defaultRotation;
    }
}
