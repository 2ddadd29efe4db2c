/*
 * Moves the level's ball in a straight line to m_ToPosition over the action's duration.
 */
using UnityEngine;


[AddComponentMenu("Avalon/Tutorial/ActionBallMove")]
public class TutorialClipBallMoveActionScript : TutorialActionScript 
{
	public Vector3 m_ToPosition;
	
    override public void Started()
	{
		m_BallObject = LevelScript.Instance.BallObject;
		m_StartPosition = m_BallObject.transform.position;
	}
	
    /// <summary>
    /// t is time divided by m_Duration, so halfway through a 2 s action t is 0.5 and the ball is
    /// midway. Vector3.Lerp clamps t to the 0 to 1 range.
    /// </summary>
    override public void Tick(float time)
	{
		if(m_BallObject == null)
		{
			return;
		}
		
		float t = time/m_Duration;
		
		m_BallObject.transform.position = Vector3.Lerp(m_StartPosition, m_ToPosition, t);
	}
	
    override public void Finished()
	{
		m_BallObject = null;
	}
	
	override public void Skip()
	{
		base.Skip();
		m_BallObject = null;
	}
	
	GameObject       m_BallObject;
	Vector3          m_StartPosition;
}
