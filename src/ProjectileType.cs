/*
 * Projectile kinds: gun, missile and laser.
 */
using UnityEngine;

public enum ProjectileType {
    GUN,
    MISSILE,
    LASER
}
