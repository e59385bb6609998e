/*
 * Drops a sphere from high above when a player enters the trigger, then plays dust, a sound and a
 * brief camera shake when it lands.
 */
using DG.Tweening;
using UnityEngine;

public class GrowingSphere : GrowingObstacle
{
    private Vector3 defaultScale;
    private bool fallOnce;
    public override void Awake()
    {
        base.Awake();
    }

    protected override bool Animate()
    {
        AnimateFalling();
        return true;
    }

    void AnimateFalling()
    {
        if (fallOnce || !obstacle.gameObject.activeSelf)
        {
            return;
        }
        fallOnce = true;
        // Moves to world height zero over 0.8 seconds. InQuint starts slowly and speeds up, so the
        // sphere lands hard.
        obstacle.DOMoveY(0, 0.8f)
            .SetEase(Ease.InQuint)
            .OnComplete(OnFallComplete);
    }

    void OnFallComplete()
    {
        if (obstacle.gameObject.activeSelf)
        {
            obstacle.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
            AudioManager.Play("SphereFall", "SFX_Battle");
            // Completing any running camera tweens first keeps shakes from stacking on its
            // rotation.
            Camera.main.DOKill(true);
            Camera.main.DOShakeRotation(0.1f, new Vector3(2f, 0.5f, 0), 10);
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        fallOnce = false;
        Vector3 pos = obstacle.transform.localPosition;
        pos.y = 700;
        obstacle.transform.localPosition = pos;
    }
}
