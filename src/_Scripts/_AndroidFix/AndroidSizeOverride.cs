/*
 * Resizes a sprite for matching resolutions. doInit requires a SpriteRoot on the same object and,
 * if one is found, passes each overrides entry that passes checkResolution to doResize. With no
 * SpriteRoot it only logs and applies nothing, even for scale-only entries. When workOnAwake is
 * false, the work waits one frame after Start through a coroutine. Each entry multiplies either
 * transform.localScale or the SpriteRoot's width and height, on the axes enabled in axis.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AndroidSizeOverride : AndroidFixes
{
    [Serializable]
    public class Multiplier
    {
        public float toSmall;
        public float toBig;

        /// <summary>
        /// These are the defaults when an entry is created: toSmall shrinks to 90 percent and toBig
        /// grows by 25 percent.
        /// </summary>
        public Multiplier()
        {
            toSmall = 0.9f;
            toBig = 1.25f;
        }
    }

    [Serializable]
    public class Axis
    {
        public bool forX;
        public bool forY;

        public Axis()
        {
            forX = true;
            forY = true;
        }
    }

    [Serializable]
    public class AndroidOverrides
    {
        public AndroidFixes.Resolutions resolution;
        public bool isScale;
        public bool toSmall = true;
        public Multiplier multiplier = new Multiplier();
        public Axis axis = new Axis();
    }

    private SpriteRoot spriteRoot;
    public AndroidOverrides[] overrides;
    public bool workOnAwake = true;

    void Awake()
    {
        if (workOnAwake)
            doInit();
    }

    void Start()
    {
        if (!workOnAwake)
            StartCoroutine(waitasecond());
    }

    IEnumerator waitasecond()
    {
        // Yielding 0 resumes on the next frame, so doInit runs after this frame's Start calls have
        // finished.
        yield return 0;
        doInit();
    }

    private void doInit()
    {
        spriteRoot = GetComponent<SpriteRoot>();
        if (spriteRoot)
        {
            foreach (AndroidOverrides obj in overrides)
            {
                if (checkResolution(obj.resolution))
                {
                    doResize(obj);
                }
            }
        }
        else
        {
            Debug.Log("Can't find SpriteRoot component, resize do not apply");
        }
    }

    private void doResize(AndroidOverrides obj)
    {
        // Example: localScale (2,2,1) with toSmall, a toSmall multiplier of 0.9 and only forX
        // gives (1.8,2,1). z is never changed, and the copied vector keeps any disabled axis at
        // its old value.
        if (obj.isScale)
        {
            Vector3 scale = new Vector3();
            if (obj.toSmall)
            {
                scale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
                if (obj.axis.forX)
                {
                    scale.x = transform.localScale.x * obj.multiplier.toSmall;
                }
                if (obj.axis.forY)
                {
                    scale.y = transform.localScale.y * obj.multiplier.toSmall;
                }
            
            }
            else
            {
                scale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
                if (obj.axis.forX)
                {
                    scale.x = transform.localScale.x * obj.multiplier.toBig;
                }
                if (obj.axis.forY)
                {
                    scale.y = transform.localScale.y * obj.multiplier.toBig;
                }
            }
            transform.localScale = scale;
        }
        else
        {
            // Pixel-perfect and auto-resize are turned off before width and height are set, and
            // CalcSize is called after both to apply the new size. For example, width 100 with
            // toBig 1.25 becomes 125.
            spriteRoot.pixelPerfect = false;
            spriteRoot.autoResize = false;
            if (obj.toSmall)
            {
                if (obj.axis.forX)
                {
                    spriteRoot.width = spriteRoot.width * obj.multiplier.toSmall;
                }
                if (obj.axis.forY)
                {
                    spriteRoot.height = spriteRoot.height * obj.multiplier.toSmall;
                }
            }
            else
            {
                if (obj.axis.forX)
                {
                    spriteRoot.width = spriteRoot.width * obj.multiplier.toBig;
                }
                if (obj.axis.forY)
                {
                    spriteRoot.height = spriteRoot.height * obj.multiplier.toBig;
                }
            }
            spriteRoot.CalcSize();
        }
    }
}
