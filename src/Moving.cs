/*
 * Slides an obstacle sideways to movePosition when a player enters the trigger, with an optional
 * spin or bounce. After five seconds it snaps back to its cached start.
 */
using DG.Tweening;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class Moving : GrowingObstacle
{
    public bool isRotating;
    public bool loopMoving;
    public float movePosition;
    private Sequence anim;
    private Vector3 cachedPos;
    public float time = 1f;

    public override void Awake()
    {
        base.Awake();
        // Runs after base.Awake has found the child, so Initialize can always restore this
        // position.
        cachedPos = obstacle.localPosition;
    }

    protected override bool Animate()
    {
        anim = DOTween.Sequence();
        if (isRotating)
        {
            // Join runs the full local-z turn alongside the move. The turn goes the opposite way
            // to the sign of movePosition.
            anim.Append(obstacle.DOLocalMoveX(movePosition, time)).Join(obstacle.DOLocalRotate(new Vector3(0,0,movePosition > 0f? -360 : 360), time, RotateMode.LocalAxisAdd)).AppendInterval(5f).AppendCallback(Reset);
        }
        if (loopMoving)
        {
            // Three yoyo loops go out, back and out again, so the obstacle ends at movePosition
            // before the hold.
            anim.Append(obstacle.DOLocalMoveX(movePosition, time).SetLoops(3, LoopType.Yoyo)).AppendInterval(5f).AppendCallback(Reset);
        }
        else
        {
            anim.Append(obstacle.DOLocalMoveX(movePosition, time)).AppendInterval(5f).AppendCallback(Reset);
        }
        return true;
    }

    void Reset()
    {
        Initialize();
        anim.Kill();
        obstacle.DOKill();
    }

    protected override void Initialize()
    {
        base.Initialize();
        obstacle.rotation = Quaternion.Euler(Vector3.zero);
        obstacle.localPosition = cachedPos;
    }
}
