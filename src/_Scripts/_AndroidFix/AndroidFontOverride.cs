/*
 * Adjusts the sibling SpriteText for matching resolutions: each overrides entry that passes
 * checkResolution has its nonzero character size and max width applied, during Awake or, when
 * workOnAwake is false, during Start.
 */
using System;
using UnityEngine;

public class AndroidFontOverride : AndroidFixes
{
    [Serializable]
    public class AndroidOverrides 
    {
        public AndroidFixes.Resolutions resolution;
        public float charactersize;
        public float maxWidth;
    }
    private SpriteText script;
    public AndroidOverrides[] overrides ;
    public bool workOnAwake = true;
    void Awake()
    {
        if (workOnAwake)
            doInit();
    }

    void Start()
    {
        if (!workOnAwake)
            doInit();
    }

    private void doInit()
    {
        script = GetComponent<SpriteText>();

        foreach (AndroidOverrides obj in overrides)
        {
            if (checkResolution(obj.resolution))
            {
                doOverride(obj);
            }
        }
    }

    private void doOverride(AndroidOverrides obj)
    {
        // Zero means "leave unchanged". When several entries match they apply in order, so the
        // last nonzero value wins.
        if (obj.charactersize != 0)
        {
            script.SetCharacterSize(obj.charactersize);
        }

        if (obj.maxWidth != 0)
        {
            script.maxWidth = obj.maxWidth;
        }
    }
}
