using UnityEngine;

// puts the text of its key into its SpriteText
public class AvalonLocalized : MonoBehaviour, ILocalized
{
	// the key of the text (not the GameObject's tag)
	public new string tag;

	void Start()
	{
		Localize();
	}

	public void Localize()
	{
		// also while hidden (a language switched on another menu)
		SpriteText[] texts = gameObject.GetComponentsInChildren<SpriteText>(true);
		if (texts.Length > 0)
		{
			texts[0].Text = AvalonLocalization.instance.GetString(tag);
		}
	}
}
