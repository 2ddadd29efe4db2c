/*
 * Label-and-value row of two sprite texts; the stats menu fills one per stat.
 */
using UnityEngine;

public class GUIStatItem : MonoBehaviour {
    
    public SpriteText Text;
    public SpriteText Value;

    
    public void SetText(string text)
    {
        Text.Text = text;
    }

    public void SetValue(string value)
    {
        Value.Text = value;
    }
}
