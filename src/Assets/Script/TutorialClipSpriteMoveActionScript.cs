/*
 * Tutorial step that slides a sprite in a straight line from its position at start to m_ToPosition
 * over m_Duration. The sprite is deactivated on load and on skip.
 */
using UnityEngine;


[AddComponentMenu("Avalon/Tutorial/ActionSpriteMove")]
public class TutorialClipSpriteMoveActionScript : TutorialActionScript 
{
	public PackedSprite m_Sprite;
	public Vector3 m_ToPosition;
	Vector3 m_FromPosition;

    override public void Initialized()
	{
		m_Sprite.gameObject.SetActive(false);
	}
	
	override public void Started()
	{
		m_FromPosition = m_Sprite.transform.position;
	}
	
    override public void Tick(float time)
	{
		float t = time/m_Duration;
		Vector3 pos = Vector3.Lerp(m_FromPosition, m_ToPosition, t);
		m_Sprite.transform.position = pos;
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
