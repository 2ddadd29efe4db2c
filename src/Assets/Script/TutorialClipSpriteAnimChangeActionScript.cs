/*
 * Tutorial step that switches a sprite to the named animation when it starts.
 */
using UnityEngine;


[AddComponentMenu("Avalon/Tutorial/ActionSpriteAnimChange")]
public class TutorialClipSpriteAnimChangeActionScript : TutorialActionScript 
{
	public PackedSprite m_Sprite;
	
    public string m_AnimName;
	
	override public void Started()
	{
		m_Sprite.PlayAnim(m_AnimName);
	}
		
}
