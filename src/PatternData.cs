/*
 * Named, serializable list of pattern pools that can be edited in the Unity inspector.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public struct PatternData {
    public string name;
    public List<PatternPool> patterns;
}
