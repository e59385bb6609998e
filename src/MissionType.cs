/*
 * Mission goals: distance, orbs, near misses, sectors, multiplier or jumps.
 */
using UnityEngine;

public enum MissionType {
    Distance,
    Orbs,
    NearMiss,
    Sector,
    Multiplier,
    Jump
}
