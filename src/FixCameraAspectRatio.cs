/*
 * Scales the orthographic size by 2 minus screen aspect over native aspect. A 9:16 screen against
 * 480x800 gives a factor of 1.0625.
 */
using UnityEngine;

public class FixCameraAspectRatio : MonoBehaviour {
	public Vector2 NativeResolution = new Vector2(480, 800);

	void Start() {
		Camera cam = GetComponent<Camera>();

		cam.orthographicSize += cam.orthographicSize - (float)Screen.width / Screen.height * cam.orthographicSize / (NativeResolution.x / NativeResolution.y);
	}
}
