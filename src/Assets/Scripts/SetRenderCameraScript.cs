/*
 * On Awake, finds the object tagged CameraTag and sets its Camera as RenderCamera on the
 * SpriteText, PackedSprite and SimpleSprite components found under this object. It returns without
 * changes if no tagged object or no Camera is found. With ApplyCameraTransform set, sprite
 * positions are read as camera-local offsets and moved into world space.
 */
using UnityEngine;

public class SetRenderCameraScript : MonoBehaviour
{	
	public bool ApplyCameraTransform;
	public string CameraTag = "UiCamera";
	
	void Awake() 
	{
	    GameObject cameraObject = GameObject.FindWithTag(CameraTag);
	    if (cameraObject == null) return;
		Camera camera = cameraObject.GetComponent(typeof(Camera)) as Camera;
		if (camera == null) return;
		
		Component[] spriteTexts = gameObject.GetComponentsInChildren(typeof(SpriteText));
		Component[] packedSprites = gameObject.GetComponentsInChildren(typeof(PackedSprite));
		Component[] simpleSprites = gameObject.GetComponentsInChildren(typeof(SimpleSprite));
		
		if (spriteTexts != null)
		{
			foreach(SpriteText spriteText in spriteTexts)
			{
				spriteText.RenderCamera = camera;
			}
		}
		
		if (packedSprites != null)
		{
			foreach(PackedSprite packedSprite in packedSprites)
			{
				packedSprite.RenderCamera = camera;
				if (ApplyCameraTransform)
				{
					// TransformPoint treats the sprite's current position as camera-space, so a
					// sprite at (0,0,5) ends up 5 units in front of the camera.
					packedSprite.transform.position = camera.transform.TransformPoint(packedSprite.transform.position);
				}
			}
		}

		if (packedSprites != null)
		{
			foreach(SimpleSprite simpleSprite in simpleSprites)
			{
				simpleSprite.RenderCamera = camera;
				if (ApplyCameraTransform)
				{
					simpleSprite.transform.position = camera.transform.TransformPoint(simpleSprite.transform.position);
					// SimpleSprites also take the camera's rotation, while PackedSprites keep
					// their own.
					simpleSprite.transform.rotation = camera.transform.rotation;
				}
			}
		}
	}
	
	void Update() 
	{
	}
}
