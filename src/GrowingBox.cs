/*
 * Grows a box out of the ground when a player enters its trigger, holds it for five seconds, then
 * flattens it again so it can replay.
 */
using DG.Tweening;
using UnityEngine;

public class GrowingBox : GrowingObstacle
{
    public bool isRandomize;
    private Vector3 defaultScale;
    private Sequence anim;
    public float time = 0.2f;

    public override void Awake()
    {
        base.Awake();
        // With isRandomize, the target height comes from rand between 3 and 6, so base.Awake must
        // run first to create rand and find the child.
        defaultScale = isRandomize ? new Vector3(obstacle.localScale.x, rand.Range(3f ,6f), obstacle.localScale.z) : obstacle.localScale;
    }

    protected override bool Animate()
    {
        if (!base.Animate()) return false;
        anim = DOTween.Sequence();
        anim.Append(obstacle.DOScaleY(defaultScale.y, time).SetEase(Ease.OutQuad)).AppendInterval(5f).AppendCallback(Reset);
        return true;
    }

    void Reset()
    {
        growOnce = false;
        Initialize();
        anim.Kill();
    }

    protected override void Initialize()
    {
        base.Initialize();
        obstacle.localScale = new Vector3(defaultScale.x, 0, defaultScale.z);
    }

}
