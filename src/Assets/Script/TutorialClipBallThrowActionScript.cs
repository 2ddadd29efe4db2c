/*
 * Tutorial step that asks the level to throw the ball at the configured velocity when started.
 */
using UnityEngine;

[AddComponentMenu("Avalon/Tutorial/ActionBallThrow")]
public class TutorialClipBallThrowActionScript : TutorialActionScript 
{
	public Vector3 m_BallVelocity;
	
    override public void Started()
	{
		LevelScript.Instance.TutorialBallThrow(m_BallVelocity);
	}
	
	override public void Finished()
	{
		
	}
}
