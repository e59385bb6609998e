/*
 * Named, serializable list of index pools used for looking up patterns.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


[Serializable]
public struct PatternIndex {
    public string name;
    public List<PatternIndexPool> pool;
}
