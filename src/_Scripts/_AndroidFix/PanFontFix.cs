/*
 * Sets the sibling SpriteText's character size to charactersize when CheckAllPlatform holds, in
 * Awake or, if workOnAwake is false, in Start.
 */
using UnityEngine;
public class PanFontFix : PanFixes
{
    public bool workOnAwake = true;
    public float charactersize = 0.08f;

    void Awake()
    {
        if (workOnAwake)
            doFix();
    }

    void Start()
    {
        if (!workOnAwake)
            doFix();
    }

    private void doFix()
    {
        if (CheckAllPlatform)
        {
            SpriteText script = GetComponent<SpriteText>();
            script.SetCharacterSize(charactersize);
        }
    }


}
