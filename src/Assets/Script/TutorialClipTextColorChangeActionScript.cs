/*
 * Fades a SpriteText from m_ColorFrom to m_ColorTo over the action's duration. The text's object
 * is active only while the current alpha is above zero.
 */
using UnityEngine;


[AddComponentMenu("Avalon/Tutorial/ActionTextColorChange")]
public class TutorialClipTextColorChangeActionScript : TutorialActionScript 
{
	public SpriteText m_Text;
	public Color m_ColorFrom;
	public Color m_ColorTo;

    override public void Initialized()
	{
		m_Text.gameObject.SetActive(false);
	}
	
	override public void Started()
	{
		m_Text.Color = m_ColorFrom;
	}
	
    override public void Tick(float time)
	{
		float t = time/m_Duration;
		
		Color color = Color.Lerp(m_ColorFrom, m_ColorTo, t);
		
		// Activation follows alpha: above zero shows the text, zero or below hides it.
		if( m_Text.gameObject.activeInHierarchy == false && color.a > 0)
		{
			m_Text.gameObject.SetActive(true);
		}
		
		if( m_Text.gameObject.activeInHierarchy == true && color.a <= 0)
		{
			m_Text.gameObject.SetActive(false);
		}
		
		m_Text.Color = color;
	}
	
	override public void Skip()
	{
		base.Skip();
		
		if(m_Text != null)
		{
			m_Text.gameObject.SetActive(false);
		}
	}
}
