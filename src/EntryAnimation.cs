/*
 * Choices of entry animation: four rotation kinds and one move.
 */
using UnityEngine;

public enum EntryAnimation {
    RotateAround,
    RotateLeft,
    RotateRight,
    RotateToZero,
    MoveTo
}
