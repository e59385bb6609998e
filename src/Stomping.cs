/*
 * An obstacle whose Animate tweens its child vertically between 0 and height. Initialize puts the
 * child at 0 when isOnGround is set and at height otherwise, and Animate moves it to the other
 * end. A one-shot run can shake the camera and play a sound on arrival, then resets after five
 * seconds.
 */
using UnityEngine;
using DG.Tweening;

public class Stomping : GrowingObstacle {
    public Ease easeType;

    public bool isOnGround;

    public float time = 1f;
    public bool isRepeating;
    public float height;
    public bool hasShake;
    
    Sequence anim;

    public override void Awake() {
        base.Awake();
    }

    protected override bool Animate() {
        anim = DOTween.Sequence();
        obstacle.gameObject.SetActive(true);
        if (isRepeating) {
            // Repeating mode runs a yoyo tween of its own that never ends by itself. The sequence
            // only waits 10 s before Reset, whose DOKill stops that tween.
            obstacle.DOLocalMoveY(isOnGround ? height : 0f, time)
                .SetEase(easeType)
                .SetLoops(-1, LoopType.Yoyo);                

            anim.AppendInterval(10f)
                .AppendCallback(() => Reset());
        } else {
            anim.Append(
                obstacle.DOLocalMoveY(isOnGround ? height : 0f, time)
                .SetEase(easeType)
                .OnComplete(() => ShakeCam())
            ).AppendInterval(5f)
            .AppendCallback(() => Reset());
        }        
        return true;
    }

    void ShakeCam() {
        if (hasShake) {
            AudioManager.Play("ObstacleImpact1", "SFX_Battle");
            Camera.main.DOShakeRotation(0.1f, new Vector3(2f, 0.5f, 0f));
        }
    }

    void Reset() {
        Initialize();
        anim.Kill();
        obstacle.DOKill();
    }

    protected override void Initialize() {
        base.Initialize();
        obstacle.localPosition = new Vector3(0, isOnGround ? 0f : height, 0);
        // A height above 500 hides the child until Animate reactivates it.
        if (height > 500f) {
            obstacle.gameObject.SetActive(false);
        }
    }
}
