/*
 * Mirrors each changed text onto every GUIText on this object and its children, so several labels
 * show one string.
 */
using UnityEngine;

public class DoubleLabelScript : MonoBehaviour 
{
	GUIText[] m_Texts;

	// Use this for initialization
	void Start () 
	{
	
	}
	void OnTextChanged(string Text)
	{
		// Components are looked up only once, on the first change, then reused.
		if (m_Texts == null)
		{
			Component[] comps = this.GetComponentsInChildren(typeof(GUIText));
			m_Texts = new GUIText[comps.Length];
			for (int i=0; i<comps.Length; ++i)
			{
				m_Texts[i] = comps[i] as GUIText;
			}
		}
		for (int i=0; i<m_Texts.Length; ++i)
		{
			m_Texts[i].text = Text;
		}		
	}
}
