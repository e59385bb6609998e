/*
 * Kinds of box: default, tilted or growing.
 */
using UnityEngine;

public enum BoxType {
    Default,
    Tilted,
    Growing
}
