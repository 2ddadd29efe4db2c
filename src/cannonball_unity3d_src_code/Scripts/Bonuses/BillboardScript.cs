/*
 * Keeps an object facing the camera. Each frame it places the object on the line from the camera
 * through its parent, at the local z distance read in Start; a negative value puts it on the
 * camera's side.
 */
using UnityEngine;

public class BillboardScript : MonoBehaviour {

	float distFromParent;

	// Use this for initialization
	void Start () {
		distFromParent = this.gameObject.transform.localPosition.z;
	}
	
	// Update is called once per frame
	void Update () {
		
		this.transform.LookAt(this.transform.position + Camera.mainCamera.transform.rotation * Vector3.back,
		                 Camera.mainCamera.transform.rotation * Vector3.up);		
		this.transform.position = this.transform.parent.position - (Camera.mainCamera.transform.position - this.transform.parent.position).normalized*distFromParent;
	}
}
