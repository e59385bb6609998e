/*
 * An obstacle whose Animate rotates its obstacle transform to the target local rotation, waits
 * five seconds and then resets. Reset calls Initialize to restore a zero rotation, then kills the
 * sequence and every tween on the transform.
 */
using UnityEngine;
using DG.Tweening;

public class Rotating : GrowingObstacle {

    private Sequence anim;

    public bool isLooping = true;

    public Vector3 rotation = new Vector3(0, 0, 180f);
    public float time = 2f;

    public override void Awake() {
        base.Awake();
    }

    protected override bool Animate() {
        // Rotating
        anim = DOTween.Sequence();
        // When looping, the rotation tween plays three times from its start before the pause, so
        // with time = 2 the motion lasts six seconds.
        if (isLooping) {
            anim.Append(
                obstacle.DOLocalRotate(rotation, time, RotateMode.Fast)
                .SetLoops(3, LoopType.Restart)
                )
                .AppendInterval(5f)
                .AppendCallback(() => Reset());
        } else {
            anim.Append(
                obstacle.DOLocalRotate(rotation, time, RotateMode.Fast)
                )
                .AppendInterval(5f)
                .AppendCallback(() => Reset());
        }
        return true;
    }

    void Reset() {
        Initialize();
        anim.Kill();
        obstacle.DOKill();
    }

    protected override void Initialize() {
        base.Initialize();
        obstacle.rotation = Quaternion.Euler(Vector3.zero);
    }
}
