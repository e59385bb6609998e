/*
 * An obstacle box whose Animate tips it onto its side, waits five seconds and then restores it.
 * Awake stores a signed x scale from isRightTilt and the starting rotation, and Initialize
 * reapplies both. The sign of that scale decides whether the tilt goes to -90 or +90 degrees on z.
 * The base class lets Animate run only once until Reset clears growOnce.
 */
using UnityEngine;
using DG.Tweening;

public class TiltingBox : TiltingObstacle
{
    Vector3 defaultScale;
    float tiltSide;
    float movePos;
    float moveSpeed;
    bool moveOnce;

    float scale;

    Quaternion cachedRotation;

    public bool isRightTilt = true;

    public float time = 0.6f;
    public bool isLinear;
    public bool hasShake;

    Sequence anim;

    public override void Awake() {
        base.Awake();
        // A false isRightTilt mirrors the box: scale 2 becomes -2, which flips the tilt direction
        // chosen in Animate.
        scale = (isRightTilt) ? obstacle.localScale.x * 1 : obstacle.localScale.x * -1;
        cachedRotation = obstacle.rotation;
    }

    protected override bool Animate() {
        if (!base.Animate()) return false;
        // Positive x scale tilts to -90 degrees and negative to +90, keeping the current x and y
        // angles.
        float z = (obstacle.localScale.x > 0 ? -90f : 90f);
        Vector3 end = obstacle.eulerAngles;
        end.z = z;
        anim = DOTween.Sequence();
        anim.Append(
            obstacle.DORotate(end, time)
            .SetEase(isLinear ? Ease.Linear : Ease.InQuad)
            .OnComplete(() => ShakeCam())
            ).AppendInterval(5f)
            .AppendCallback(() => Reset());
        return true;
    }

    void ShakeCam() {
        if (hasShake) {
            Camera.main.DOShakeRotation(0.1f, new Vector3(2f, 0.5f, 0f));
            AudioManager.Play("ObstacleImpact1", "SFX_Battle");
        }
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
        obstacle.rotation = cachedRotation;
    }
}
