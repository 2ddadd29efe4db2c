/*
 * Shrinks or enlarges a sprite-based element on this object when the inherited
 * CheckSuperHDPlatform test passes, either by scaling the transform or by changing the sprite's
 * width and height. Awake, or Start one frame later, calls doChanges. doChanges picks the first of
 * four sprite components it finds and stores it in spriteRoot through a changeSize overload, then
 * doFix applies the multiplier.
 */
using UnityEngine;
using System.Collections;
public class PanSizeSuperHDFix : PanFixes
{
	public bool isScale;
	private bool isFixed;
	/// <summary>
	/// When false, the change runs from Start one frame later through waitasecond instead of in
	/// Awake.
	/// </summary>
	public bool workOnAwake = true;// toggle for awake or start
	
	public bool toSmall = true;//choose bigger or lower
	public float minMultiplayer=0.9f;//size down
	public float maxMultiplayer=1.25f;//size up
	public bool forX = true;//for x position
	public bool forY = true;//for y position
	
	private SpriteRoot spriteRoot;
	
	/// <summary>
	/// Components are tried in the order PackedSprite, UIButton, UIProgressBar, SimpleSprite, and
	/// the first one present wins; if none is present, nothing changes.
	/// </summary>
	private void doChanges()
	{
		PackedSprite packedSprite = GetComponent<PackedSprite>();
		if(packedSprite)
		{
			changeSize(packedSprite);
			return;
		}
		UIButton buttonSprite = GetComponent<UIButton>();
		if(buttonSprite)
		{
			changeSize(buttonSprite);
			return;
		}
		UIProgressBar progressBar = GetComponent<UIProgressBar>();
		if(progressBar)
		{
			changeSize(progressBar);
			return;
		}
		SimpleSprite simpleSprite = GetComponent<SimpleSprite>();
		if(simpleSprite)
		{
			changeSize(simpleSprite);
			return;
		}
	}
	
	void Awake () {
		if(workOnAwake)doChanges();
	}
	
	void Start () {
		if(!workOnAwake)StartCoroutine(waitasecond());
	}
	
	
	private void changeSize(PackedSprite sprite)
	{
		spriteRoot = sprite;
		
		doFix();
	}
	
	private void changeSize(UIButton sprite)
	{
		spriteRoot = sprite;
		
		doFix();
	}
	
	private void changeSize(UIProgressBar sprite)
	{
		spriteRoot = sprite;
		
		doFix();
	}
	
	private void changeSize(SimpleSprite sprite)
	{
		spriteRoot = sprite;
		
		doFix();
	}
	
	
	
	IEnumerator waitasecond()
	{
		yield return 0;
		doChanges();
	}
	
	private void doFix()
	{
		if(CheckSuperHDPlatform)
		{
			if(isScale)
			{
				Vector3 scale = new Vector3();
				// Only x and y are multiplied and z is kept; for example, with toSmall and forX, a
				// local x scale of 2 becomes 2 * 0.9 = 1.8.
				if(toSmall)
				{
					scale = new Vector3(transform.localScale.x,transform.localScale.y,transform.localScale.z);
					if(forX)scale.x = transform.localScale.x*minMultiplayer;
					if(forY)scale.y = transform.localScale.y*minMultiplayer;
				}
				else
				{
					scale = new Vector3(transform.localScale.x,transform.localScale.y,transform.localScale.z);
					if(forX)scale.x = transform.localScale.x*maxMultiplayer;
					if(forY)scale.y = transform.localScale.y*maxMultiplayer;
				}
				transform.localScale = scale;
			}
			else
			{
				spriteRoot.pixelPerfect = false;
				spriteRoot.autoResize = false;
				
				if(toSmall)
				{
					if(forX)spriteRoot.width = spriteRoot.width*minMultiplayer;
					if(forY)spriteRoot.height = spriteRoot.height*minMultiplayer;
				}
				else
				{
					if(forX)spriteRoot.width = spriteRoot.width*maxMultiplayer;
					if(forY)spriteRoot.height = spriteRoot.height*maxMultiplayer;
				}
				spriteRoot.CalcSize();
			}
			
			isFixed = true;
		}
	}
	
}
