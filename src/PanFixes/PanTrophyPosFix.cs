using UnityEngine;

public class PanTrophyPosFix : PanFixes {
	
	private void Awake () {
		if(CheckAllPlatform)
		{
			GUITrophyMenuScript prites = GetComponent<GUITrophyMenuScript>();
			prites.m_Placement_9_16.objectsOffset[0].y = -4;
			prites.m_Placement_9_16.objectsOffset[1].y = -4;
			prites.m_Placement_9_16.startPos.y = 76;
			prites.m_Placement_9_16.spaceY[0] = -7;
			prites.m_Placement_9_16.spaceY[1] = -41;
			prites.m_Placement_9_16.spaceY[2] = -74;
			prites.m_Placement_9_16.spaceY[3] = -107;
			prites.m_Placement_9_16.spaceY[4] = -141;
		}
		
		if(CheckHDPlatform)
		{
			
			GUITrophyMenuScript prites = GetComponent<GUITrophyMenuScript>();
			prites.m_Placement_9_16.objectsOffset[0].y = -4;
			prites.m_Placement_9_16.objectsOffset[1].y = -4;
			prites.m_Placement_9_16.startPos.y = 76;
			prites.m_Placement_9_16.spaceY[0] = -3;
			prites.m_Placement_9_16.spaceY[1] = -38;
			prites.m_Placement_9_16.spaceY[2] = -74;
			prites.m_Placement_9_16.spaceY[3] = -108;
			prites.m_Placement_9_16.spaceY[4] = -142;
		}
		if(CheckSuperHDPlatform)
		{
			
			GUITrophyMenuScript prites = GetComponent<GUITrophyMenuScript>();
			prites.m_Placement_9_16.objectsOffset[0].y = -4;
			prites.m_Placement_9_16.objectsOffset[1].y = -4;
			prites.m_Placement_9_16.startPos.y = 76;
			prites.m_Placement_9_16.spaceY[0] = -7;
			prites.m_Placement_9_16.spaceY[1] = -41;
			prites.m_Placement_9_16.spaceY[2] = -74;
			prites.m_Placement_9_16.spaceY[3] = -107;
			prites.m_Placement_9_16.spaceY[4] = -141;
		}
	}
}
