/*
 * Each physics step, turns the camera to face the target and eases it toward a point 2 units up
 * and `distance` back along world Z.
 */
using UnityEngine;

public class CamFollow : MonoBehaviour
{
    public Transform target;
    public float m_moveSpeed;
    public float m_turnSpeed;
    public float distance = 10f;

    void Start()
    {

    }

    void FixedUpdate()
    {
        var forward = target.transform.forward;
        var finalPos = target.position + new Vector3(0, 2, -this.distance);
        transform.LookAt(target.position);
        // The goal is pulled one unit against the target's facing, and each step moves
        // `fixedDeltaTime * m_moveSpeed` of the remaining gap.
        transform.position = Vector3.Lerp(transform.position, finalPos - forward, (Time.fixedDeltaTime * m_moveSpeed));
    }
}
