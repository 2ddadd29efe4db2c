using UnityEngine;

public class BaseTextureAnimator : MonoBehaviour {

	public Vector2 OffsetSpeed;

	// Update is called once per frame
	void Update () {

	    gameObject.renderer.material.mainTextureOffset += OffsetSpeed * Time.deltaTime;
	}
}
