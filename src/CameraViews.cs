/*
 * Holds one position vector and one rotation vector, both Vector3.
 */
using UnityEngine;

public struct CameraViews {
    public Vector3 positions;
    public Vector3 rotations;
}
