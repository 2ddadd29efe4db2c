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
		SpriteText text = gameObject.GetComponentInChildren<SpriteText>();
		if (text != null)
		{
			text.Text = AvalonLocalization.instance.GetString(tag);
		}
	}
}
