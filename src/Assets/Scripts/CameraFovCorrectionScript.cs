/*
 * Once at startup, widens the camera's vertical field of view on screens narrower than 2:3, so
 * they show as much width as a 2:3 screen.
 */
using UnityEngine;

public class CameraFovCorrectionScript : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
		Camera cam = GetComponent<Camera>();
		if(cam == null) return;
		
		const float RAD2DEG = 180f/Mathf.PI;
		const float DEG2RAD = 1f/RAD2DEG;
		
		const float refRatio = 2f/3f;
		float curRatio = (float)Screen.width/(float)Screen.height;
		
		if(curRatio < refRatio)
		{
			float zoom = refRatio / curRatio;
			// Scales the tangent of the half angle, not the angle itself. On a 9:16 screen, zoom
			// is 0.667/0.5625 ≈ 1.185, so a 60° fov becomes 2·atan(1.185·tan 30°) ≈ 68.8°.
			float newFov = RAD2DEG * 2f*Mathf.Atan(zoom*Mathf.Tan(DEG2RAD*cam.fov/2f));
			print("change fov: " + cam.fov + " => " + newFov);
			cam.fov = newFov;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
