/*
 * A MonoBehaviour whose Start and Update hooks are both empty.
 */
using UnityEngine;
using DG.Tweening;

public class Cursor : MonoBehaviour {

    void Start() {
    }

    void Update() {
    }
}
