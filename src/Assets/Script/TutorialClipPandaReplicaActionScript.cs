/*
 * Tutorial step that plays the avatar's replica on start and returns it to idle when finished or
 * skipped.
 */
using UnityEngine;

[AddComponentMenu("Avalon/Tutorial/ActionPandaReplica")]
public class TutorialClipPandaReplicaActionScript : TutorialActionScript 
{
	
    override public void Started()
	{
		AvatarScript.GetInstance().PlayReplica();
	}
	
	override public void Finished()
	{
		AvatarScript.GetInstance().PlayIdleNow();
	}
	
	override public void Skip()
	{
		base.Skip();
		
		AvatarScript.GetInstance().PlayIdleNow();
	}
}
