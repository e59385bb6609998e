using UnityEngine;
using UnityEngine.UI;

public class SomeIpadHack : MonoBehaviour {
    void Start() {

        if (Mathf.Approximately(0.75f, (float)Screen.height / (float)Screen.width)) {
            // change canvas scaler MACTH setting to suit the iPad
            this.GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;

        }

    }
}
