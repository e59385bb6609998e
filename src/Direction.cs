/*
 * Four directions: front, back, left and right.
 */
using UnityEngine;

public enum Direction {
    Front,
    Back,
    Left,
    Right
}
