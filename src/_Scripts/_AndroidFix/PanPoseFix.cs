/*
 * Shifts this object once in Awake. The target is the EZScreenPlacement screenPos when that
 * component is present, and otherwise the world transform position. The shift runs when the
 * inherited CheckAllPlatform holds, or, with includeHD set, when CheckHDPlatform holds. Depending
 * on isSumm, multiplier is either added to x and y or multiplied into them.
 */
using UnityEngine;
public class PanPoseFix : PanFixes
{
    public bool isSumm;
    public Vector2 multiplier = new Vector2(1, 1);
    public bool includeHD = true;

    private bool isEZScript;
    private EZScreenPlacement screenPlacement;

    void Awake()
    {
        screenPlacement = GetComponent<EZScreenPlacement>();
        if (screenPlacement)
        {
            isEZScript = true;
        }

        if (CheckAllPlatform)
        {
            doRepos();
        }
        else if (includeHD)
        {
            if (CheckHDPlatform)
            {
                doRepos();
            }
        }
    }

    /// <summary>
    /// z is left as it was. With x,y = (2,3) and multiplier (1.5,2), multiplying gives (3,6) and
    /// summing gives (3.5,5). The default (1,1) leaves a multiplied position unchanged.
    /// </summary>
    private void doRepos()
    {
        if (isEZScript)
        {
            if (isSumm)
            {
                screenPlacement.screenPos.x = screenPlacement.screenPos.x + multiplier.x;
                screenPlacement.screenPos.y = screenPlacement.screenPos.y + multiplier.y;
            }
            else
            {
                screenPlacement.screenPos.x = screenPlacement.screenPos.x * multiplier.x;
                screenPlacement.screenPos.y = screenPlacement.screenPos.y * multiplier.y;
            }
        }
        else
        {
            Vector3 pos = new Vector3();
            if (isSumm)
            {
                pos = new Vector3(transform.position.x + multiplier.x, transform.position.y + multiplier.y,transform.position.z);
            }
            else
            {
                pos = new Vector3(transform.position.x * multiplier.x, transform.position.y * multiplier.y, transform.position.z);
            }
            transform.position = pos;
        }
    }
}
