/*
 * Opens an exit gate made of the object's first two child boxes when a layer-12 collider enters
 * its trigger, then shakes the camera and plays an impact sound. When the ONEXITTRIGGER message
 * arrives, both boxes return to their starting rotations and ONCHANGESECTOR is sent.
 */
using Bingo;
using DG.Tweening;
using UnityEngine;

public class ExitPoint : EMonoBehaviour
{
    private Transform leftBox;

    private Transform rightBox;

    private Quaternion leftRotation;

    private Quaternion rightRotation;

    private void Start()
    {
        leftBox = transform.GetChild(0);
        rightBox = transform.GetChild(1);
        // Captured once in Start, these rotations are what OnExitTrigger restores.
        leftRotation = leftBox.rotation;
        rightRotation = rightBox.rotation;

        Messenger.AddListener<GameEventTags>(GameEventTags.ONEXITTRIGGER, OnExitTrigger);
    }

    private void OnTriggerEnter(Collider col)
    {
        // Only colliders on layer 12 open the gate.
        if (col.gameObject.layer == 12)
        {
            RotateExitPoint(leftBox, true);
            RotateExitPoint(rightBox, false);
        }
    }

    public void OnExitTrigger(params object[] args)
    {
        leftBox.rotation = leftRotation;
        rightBox.rotation = rightRotation;
        Messenger.Send<GameEventTags>(GameEventTags.ONCHANGESECTOR);
    }

    private void RotateExitPoint(Transform t, bool rotateRight)
    {
        t.gameObject.SetActive(true);

        // DORotate turns to an absolute z angle of -90 or 90 over two seconds. Each box shakes the
        // camera when it finishes, so one opening gives two shakes.
        float rotationAmount = rotateRight ? -90f : 90f;

        t.DORotate(new Vector3(0f, 0f, rotationAmount), 2f)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
        {
            ShakeCamera();
        });
    }

    private void ShakeCamera()
    {
        Camera.main.DOShakeRotation(0.5f, new Vector3(4f, 4f, 0f), 10, 90f);
        AudioManager.Play("ObstacleImpact1", "SFX_Battle", false, 0.6f);
    }
}
