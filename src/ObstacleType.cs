/*
 * Obstacle shapes, plus the Predefine and Combination1 kinds.
 */
using UnityEngine;

public enum ObstacleType {
    Box, 
    Cone, 
    Sphere, 
    Rectangle, 
    Cylinder,
    Predefine,
    Combination1
}
