/*
 * Loader status with a single Complete value.
 */
using UnityEngine;

public enum LoaderStatus {
    Complete
}
