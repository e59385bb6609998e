/*
 * Plays one DOTween entry animation, chosen by the animation field, on this object. It runs either
 * at Start or when the player's ship comes near. In the distance mode, Update starts the animation
 * once the object is between 1100 and 1400 units ahead of the ship. Once the ship is more than
 * 1100 units past the object, Update restores the stored local position, rotation and scale.
 * isAnimating blocks repeats and is cleared only by OnCompleteAnimation, which only the three
 * one-shot rotations call.
 */
using Bingo.Talrorex;
using DG.Tweening;
using UnityEngine;

public class EntryPoint : MonoBehaviour
{
    public EntryAnimation animation;
    public Vector3 movePos;
    public bool animateOnStart;

    private Transform _shipTransform;
    private Transform _transform;

    private bool isAnimating;
    private Vector3 initPos;
    private Quaternion initRotation;
    private Vector3 initScale;

    private float maxDistance;
    private float minDistance;
    private float rotationTime;

    /// <summary>
    /// The in-game state machine must already be current, since the ship transform is read from it
    /// here.
    /// </summary>
    private void Start()
    {
        _transform = transform;

        _shipTransform = (StateMachineController.current as InGameStateMachineController).shipController.shipWorld;
        initPos = _transform.localPosition;
        initRotation = _transform.rotation;
        initScale = _transform.localScale;

        // minDistance and maxDistance bound the trigger range, and rotationTime is the length of
        // the left and right turns.
        maxDistance = 1400;
        minDistance = 1100;
        rotationTime = 0.8f;

        if (animateOnStart)
        {
            PerformAnimation();
        }
    }

    void Reset()
    {
        _transform.localPosition = initPos;
        _transform.rotation = initRotation;
        _transform.localScale = initScale;
    }

    void Update()
    {
        // With animateOnStart, the animation has already run from Start, so there is no range
        // check and no reset.
        if (animateOnStart)
            return;

        // For example, with the object at z 5000, the animation starts when the ship's z is
        // between 3600 and 3900, and the object resets once the ship's z passes 6100.
        if (_shipTransform.position.z > _transform.position.z + 1100 )
        {
            Reset();
        }

        if (_transform.position.z - _shipTransform.position.z <= maxDistance)
        {
            if (_transform.position.z - _shipTransform.position.z >= minDistance)
            {
                if(!isAnimating)
                {
                    PerformAnimation();
                    isAnimating = true;
                }
            }
        }
    }

    void PerformAnimation()
    {
        switch (animation)
        {
            case EntryAnimation.RotateAround:
                RotateAround();          
                break;
            case EntryAnimation.RotateLeft:
                RotateLeft();
                break;
            case EntryAnimation.RotateRight:
                RotateRight();
                break;
            case EntryAnimation.RotateToZero:
                RotateToZero();
                break;
            case EntryAnimation.MoveTo:
                MoveTo(movePos);
                break;
        }
    }

    void RotateAround()
    {
        // Loops forever, so OnCompleteAnimation is never called and isAnimating stays set.
        transform.DOLocalRotate(new Vector3(0, 0, 180), 2.2f).SetLoops(-1);
    }

    void RotateLeft()
    {
        transform.DOLocalRotate(new Vector3(0, 0, 90), rotationTime).SetEase(Ease.Linear).OnComplete( () => { OnCompleteAnimation(); });
    }

    void RotateRight()
    {
        transform.DOLocalRotate(new Vector3(0, 0, -90), rotationTime).SetEase(Ease.Linear).OnComplete(() => { OnCompleteAnimation(); });
    }

    void RotateToZero()
    {
        // Waits 0.8 s, then turns back over 0.3 s, with no camera shake.
        transform.DOLocalRotate(Vector3.zero, 0.3f).SetDelay(0.8f).SetEase(Ease.Linear).OnComplete(() => { OnCompleteAnimation(shakeCam:false); } );
    }

    void MoveTo(Vector3 pos)
    {
        // Moves back and forth forever, so the completion handler never runs.
        transform.DOLocalMove(pos, 3f).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// DOKill on the camera stops any running camera shake before the new 0.5 s shake starts, so
    /// shakes from several objects don't stack.
    /// </summary>
    void OnCompleteAnimation(bool shakeCam = true)
    {
        isAnimating = false;
        if (shakeCam)
        {
            Camera.main.DOKill();
            Camera.main.DOShakeRotation(0.5f, new Vector3(2, 2, 0), 10, 90);
            AudioManager.Play("ObstacleImpact1", "SFX_Battle", false, 0.1f);
        }
            
    }
}
