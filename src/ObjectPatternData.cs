/*
 * Serializable holder for an array of Unity objects in one pattern.
 */
using System;
using UnityEngine;

[Serializable]
public struct ObjectPatternData {
    public UnityEngine.Object[] objectData;
}
