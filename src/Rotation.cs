/*
 * While MainMenuCanvas renders in world space, turns this object about Y from the device's
 * sideways acceleration, keeping its starting X and Z angles.
 */
using UnityEngine;

public class Rotation : MonoBehaviour
{
	float xTilt, yTilt;
	Quaternion targetRot, originalRot;
	public float sensitivity = 5.0f, smoothSpeed = 1.0f;
	float timer = 0;
	Quaternion previousRot;
	private Transform trans;
	Canvas mainMenuCanvas;

	Vector3 acc = Vector3.zero;

	private void Start ()
	{
		originalRot = transform.gameObject.transform.rotation;
		previousRot = originalRot;
		targetRot = originalRot;
		trans = transform;

		mainMenuCanvas = GameObject.Find ("MainMenuCanvas").GetComponent<Canvas> ();
	}

	private void LateUpdate ()
	{
		if (mainMenuCanvas.renderMode == RenderMode.WorldSpace) {

			acc = Input.acceleration;
			xTilt = - acc.x;
			yTilt = 0;
			// With acceleration x = 0.5 and sensitivity 5, yaw shifts by -2.5 degrees; yTilt is
			// fixed at 0, so pitch never changes.
			targetRot = Quaternion.Euler (originalRot.eulerAngles.x + yTilt * sensitivity, originalRot.eulerAngles.y + xTilt * sensitivity, originalRot.eulerAngles.z);
			// smoothSpeed is the Slerp fraction from the original rotation: 1 gives the full
			// target and 0.5 gives half of it.
			trans.rotation = Quaternion.Slerp (originalRot, targetRot, smoothSpeed);
			previousRot = targetRot;
		}
	}

}
