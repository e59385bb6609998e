/*
 * Quest categories: ability, upgrades and parts.
 */
using UnityEngine;

public enum QuestType {
    Ability,
    Upgrades,
    Parts
}
