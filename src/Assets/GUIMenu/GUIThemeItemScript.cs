/*
 * Controls one theme tile. Clicks on any of its buttons are forwarded as OnThemeClick with the
 * tile itself as the argument, and the tile can show a star count. Awake collects the sprite and
 * text components of the closed and opened objects, activating the closed set and hiding the
 * opened set. SetClosedFactor later drives their visibility and the closed set's alpha.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIThemeItemScript : MonoBehaviour 
{

    public SpriteText StarsValue;
	
    public UIButton[] Buttons;

    public GameObject[] ClosedItems;
    public GameObject[] OpenedItems;

    #region Buttons

    public delegate void OnThemeClickDelegate(GUIThemeItemScript item);

    public event OnThemeClickDelegate OnThemeClick;

    #endregion

    private List<SpriteText> closedTexts = new List<SpriteText>();
    private List<SpriteRoot> closedSprites = new List<SpriteRoot>();
    private List<SpriteRoot> openedSprites = new List<SpriteRoot>();

    void Awake()
    {
        // Null slots in Buttons are skipped, so the array may contain empty entries.
        foreach (UIButton btn in Buttons)
        {
            if (null != btn)
            {
                btn.AddValueChangedDelegate(OnBtnClick);
            }
        }

        // Only objects with a SpriteText or SpriteRoot are tracked; an object goes into each list
        // whose component type it has.
        foreach (GameObject item in ClosedItems)
        {
            SpriteText txt = item.GetComponent<SpriteText>();
            if (null != txt)
            {
                closedTexts.Add(txt);
                txt.gameObject.SetActive(true);
            }

            SpriteRoot sr = item.GetComponent<SpriteRoot>();
            if (null != sr)
            {
                closedSprites.Add(sr);
                sr.gameObject.SetActive(true);
            }
        }

        foreach (GameObject item in OpenedItems)
        {
            SpriteRoot sr = item.GetComponent<SpriteRoot>();
            if (null != sr)
            {
                openedSprites.Add(sr);
                sr.gameObject.SetActive(false);
            }
        }
    }

    void OnBtnClick(IUIObject btn)
    {
        if (null != OnThemeClick)
        {
            OnThemeClick(this);
        }
    }

    /// <summary>
    /// Writes starsCount as plain text, and only when a StarsValue label is assigned.
    /// </summary>
    public void SetInfo(int starsEarned, int starsCount)
    {
        if (null != StarsValue)
        {
            StarsValue.Text = string.Format("{0}", starsCount);
        }
    }

    /// <summary>
    /// a is the closed layer's alpha. Below float.Epsilon the closed items are deactivated and only
    /// the opened sprites show; between that and 1 both sets are active with closed items at alpha
    /// a; at 1 or more the opened sprites are hidden. Example: a = 0.5 shows both, with the closed
    /// items half transparent.
    /// </summary>
    public void SetClosedFactor(float a)
    {
        bool closedOn = a < 1;
        bool closedEnabled = a >= float.Epsilon;

        foreach (SpriteText item in closedTexts)
        {
            item.gameObject.SetActive(closedEnabled);
            // Alpha is written even when the item is being deactivated, so it is already correct
            // when it is enabled again.
            item.Color = new Color(item.Color.r, item.Color.g, item.Color.b, a);
        }

        foreach (SpriteRoot item in closedSprites)
        {
            item.gameObject.SetActive(closedEnabled); 
            item.Color = new Color(item.Color.r, item.Color.g, item.Color.b, a);
        }

        foreach (SpriteRoot item in openedSprites)
        {
            item.gameObject.SetActive(closedOn);
        }
    }


}
