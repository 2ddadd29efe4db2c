/*
 * Resizes a sprite when CheckHDPlatform holds. doChanges runs in Awake or one frame after Start,
 * depending on workOnAwake, and looks for the first of PackedSprite, UIButton, UIProgressBar or
 * SimpleSprite on the object. The matching changeSize overload stores that component as spriteRoot
 * and calls doFix. If none is found nothing changes, even when isScale needs no sprite. doFix then
 * multiplies either localScale or the sprite's width and height on the enabled axes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanSizeHDFix : PanFixes
{
    /// <summary>
    /// True scales the transform; false edits the sprite's width and height.
    /// </summary>
    public bool isScale = false;

    private bool isFixed = false;
    private SpriteRoot spriteRoot;
    public bool workOnAwake = true;
    public bool toSmall = true;
    /// <summary>
    /// Shrink factor used when toSmall is true; maxMultiplayer is used when it is false.
    /// </summary>
    public float minMultiplayer = 0.9f;
    public float maxMultiplayer = 1.25f;
    public bool forX = true;
    public bool forY = true;

    private void doChanges()
    {
        PackedSprite spriteCast = GetComponent<PackedSprite>();
        // Order matters: a PackedSprite is preferred over a UIButton, then a UIProgressBar, then a
        // SimpleSprite, and only one component is ever resized.
        if (spriteCast)
        {
            changeSize(spriteCast);
        }
        else
        {
            UIButton buttonSprite = GetComponent<UIButton>();
            if (buttonSprite)
            {
                changeSize(buttonSprite);
            }
            else
            {

                UIProgressBar progressBar = GetComponent<UIProgressBar>();
                if (progressBar)
                {
                    changeSize(progressBar);
                }
                else
                {
                    SimpleSprite simpleSprite = GetComponent<SimpleSprite>();
                    if (simpleSprite)
                    {
                        changeSize(simpleSprite);
                    }
                }
            }
        }
    }

	void Awake()
	{
		if (workOnAwake)
			doChanges();
	}
	
	void Start ()
	{
		if (!workOnAwake)
			StartCoroutine(waitasecond());
	}

	/// <summary>
	/// Each overload only sets which component is stored in spriteRoot before calling doFix.
	/// </summary>
	private void changeSize(PackedSprite sprite){
		spriteRoot = sprite;
		doFix();
	}
	private void changeSize(UIButton sprite){
        spriteRoot = sprite;
		doFix();
	}
	private void changeSize(UIProgressBar sprite){
        spriteRoot = sprite;
		doFix();
	}
	private void changeSize(SimpleSprite sprite){
        spriteRoot = sprite;
		doFix();
	}

    IEnumerator waitasecond()
    {
        // Yielding 0 resumes on the next frame, after this frame's Start calls.
        yield return 0;
        doChanges();
    }

    private void doFix()
    {
        if (CheckHDPlatform)
        {
	        if (isScale) {
                Vector3 scale = new Vector3();
                // With localScale (1,1,1), minMultiplayer 0.9 and only forX, the result is
                // (0.9,1,1); z and any disabled axis keep their values.
                if (toSmall)
                {
                    scale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
                    if (forX)
                    {
                        scale.x = transform.localScale.x * minMultiplayer;
                    }
                    if (forY)
                    {
                        scale.y = transform.localScale.y * minMultiplayer;
                    }
            
                }
                else
                {
                    scale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
                    if (forX)
                    {
                        scale.x = transform.localScale.x * maxMultiplayer;
                    }
                    if (forY)
                    {
                        scale.y = transform.localScale.y * maxMultiplayer;
                    }
                }
                transform.localScale = scale;
            }
            else
            {
                // Pixel-perfect and auto-resize are turned off before the size changes, and
                // CalcSize applies the new size afterwards. With the defaults, width 100 becomes
                // 90 when shrinking or 125 when growing.
                spriteRoot.pixelPerfect = false;
                spriteRoot.autoResize = false;
                if (toSmall)
                {
                    if (forX)
                    {
                        spriteRoot.width = spriteRoot.width * minMultiplayer;
                    }
                    if (forY)
                    {
                        spriteRoot.height = spriteRoot.height * minMultiplayer;
                    }
                }
                else
                {
                    if (forX)
                    {
                        spriteRoot.width = spriteRoot.width * maxMultiplayer;
                    }
                    if (forY)
                    {
                        spriteRoot.height = spriteRoot.height * maxMultiplayer;
                    }
                }
                spriteRoot.CalcSize();
            }

            isFixed = true;
        }
    }
}
