/*
 * Moves this object with the mouse, scaled per axis by xSens and ySens, and hands its position to
 * VRInputModule every frame. Trigger contacts forward enter and exit for the touched object, and a
 * left click while over one forwards a submit on it.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions {
    [AddComponentMenu("UI/Extensions/VR Cursor")]
    public class VRCursor : MonoBehaviour {
        private Collider currentCollider;

        public float xSens;
        public float ySens;

        private void Update() {
            // Example: the mouse at (200, 100) with both sensitivities at 0.01 gives (2, 0),
            // because 1 is subtracted from y; z keeps the cursor's depth.
            var pos = new Vector3(Input.mousePosition.x * xSens, Input.mousePosition.y * ySens - 1, transform.position.z);
            transform.position = pos;
            VRInputModule.cursorPosition = transform.position;

            if (Input.GetMouseButtonDown(0)) {
                if (currentCollider) {
                    VRInputModule.PointerSubmit(currentCollider.gameObject);
                }
            }
        }

        //On trigger, make current object reactive with the Event Trigger (highlight / unhighlight)
        private void OnTriggerEnter(Collider other) {
            VRInputModule.PointerEnter(other.gameObject);
            // Only the most recently entered collider is tracked, and any exit clears it.
            currentCollider = other;
        }

        //On exiting trigger, make sure collider is removed from current and unhighlight
        private void OnTriggerExit(Collider other) {
            VRInputModule.PointerExit(other.gameObject);
            currentCollider = null;
        }
    }
}
