/*
 * Fades a PackedSprite from m_ColorFrom to m_ColorTo over the action's duration. The sprite's
 * object is active only while the current alpha is above zero.
 */
using UnityEngine;


[AddComponentMenu("Avalon/Tutorial/ActionSpriteColorChange")]
public class TutorialClipSpriteColorChangeActionScript : TutorialActionScript 
{
	public PackedSprite m_Sprite;
	public Color m_ColorFrom;
	public Color m_ColorTo;

    override public void Initialized()
	{
		m_Sprite.gameObject.SetActive(false);
	}
	
	override public void Started()
	{
		m_Sprite.Color = m_ColorFrom;
	}
	
    override public void Tick(float time)
	{
		float t = time/m_Duration;
		
		Color color = Color.Lerp(m_ColorFrom, m_ColorTo, t);
		
		// The object is shown once alpha rises above zero and hidden when it drops to zero, so a
		// fade from alpha 0 stays hidden at t = 0.
		if( m_Sprite.gameObject.activeInHierarchy == false && color.a > 0)
		{
			m_Sprite.gameObject.SetActive(true);
		}
		
		if( m_Sprite.gameObject.activeInHierarchy == true && color.a <= 0)
		{
			m_Sprite.gameObject.SetActive(false);
		}
		
		m_Sprite.Color = color;
	}
	
	override public void Skip()
	{
		base.Skip();
		
		if(m_Sprite != null)
		{
			m_Sprite.gameObject.SetActive(false);
		}
	}
}
