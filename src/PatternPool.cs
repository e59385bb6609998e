/*
 * Named list of GameObjects forming one serializable pattern pool.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[System.Serializable]
public struct PatternPool {
    public string name;
    public List<GameObject> patternPool;
}
