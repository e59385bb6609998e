/*
 * Pairs a named pattern ID with a list of integer indexes.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[System.Serializable]
public struct PatternIndexPool {
    public string name;
    public int patternID;
    public List<int> index;
}
