/*
 * Overwrites the 9:16 placement values of this object's GUITrophyMenuScript in Awake, with one
 * block per platform test inherited from PanFixes. The blocks are independent ifs, so when more
 * than one test passes, each later block overwrites the earlier ones. The HD values differ from
 * the others only in the spaceY entries.
 */
using UnityEngine;

public class PanTrophyPosFix : PanFixes {
	
	private void Awake () {
		if(CheckAllPlatform)
		{
			GUITrophyMenuScript trophyMenu = GetComponent<GUITrophyMenuScript>();
			trophyMenu.m_Placement_9_16.objectsOffset[0].y = -4;
			trophyMenu.m_Placement_9_16.objectsOffset[1].y = -4;
			trophyMenu.m_Placement_9_16.startPos.y = 76;
			trophyMenu.m_Placement_9_16.spaceY[0] = -7;
			trophyMenu.m_Placement_9_16.spaceY[1] = -41;
			trophyMenu.m_Placement_9_16.spaceY[2] = -74;
			trophyMenu.m_Placement_9_16.spaceY[3] = -107;
			trophyMenu.m_Placement_9_16.spaceY[4] = -141;
		}
		
		if(CheckHDPlatform)
		{
			
			GUITrophyMenuScript trophyMenu = GetComponent<GUITrophyMenuScript>();
			trophyMenu.m_Placement_9_16.objectsOffset[0].y = -4;
			trophyMenu.m_Placement_9_16.objectsOffset[1].y = -4;
			trophyMenu.m_Placement_9_16.startPos.y = 76;
			trophyMenu.m_Placement_9_16.spaceY[0] = -3;
			trophyMenu.m_Placement_9_16.spaceY[1] = -38;
			trophyMenu.m_Placement_9_16.spaceY[2] = -74;
			trophyMenu.m_Placement_9_16.spaceY[3] = -108;
			trophyMenu.m_Placement_9_16.spaceY[4] = -142;
		}
		// These are the same values as the CheckAllPlatform block, so a pass here restores them
		// after the HD block has changed spaceY.
		if(CheckSuperHDPlatform)
		{
			
			GUITrophyMenuScript trophyMenu = GetComponent<GUITrophyMenuScript>();
			trophyMenu.m_Placement_9_16.objectsOffset[0].y = -4;
			trophyMenu.m_Placement_9_16.objectsOffset[1].y = -4;
			trophyMenu.m_Placement_9_16.startPos.y = 76;
			trophyMenu.m_Placement_9_16.spaceY[0] = -7;
			trophyMenu.m_Placement_9_16.spaceY[1] = -41;
			trophyMenu.m_Placement_9_16.spaceY[2] = -74;
			trophyMenu.m_Placement_9_16.spaceY[3] = -107;
			trophyMenu.m_Placement_9_16.spaceY[4] = -141;
		}
	}
}
