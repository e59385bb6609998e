/*
 * Power-up kinds: invincibility, magnet, jump, boost, near miss and overtake.
 */
using UnityEngine;

public enum PowerupType {
    Invincible,
    Magnet,
    Jump,
    Boost,
    NearMiss,
    Overtake
}
