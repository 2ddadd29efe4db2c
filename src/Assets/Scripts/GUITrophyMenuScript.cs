/*
 * Builds the trophy room. Show first picks a placement layout from the screen aspect, then fills
 * the scroll list with a top item, shelf containers of numShelfs levels each, and a bottom item.
 * Each level gets one icon per requested object, using the locked or unlocked prefab from the
 * profile. Each level also gets a button whose prefab is chosen by its status. Buttons on levels
 * that are not closed enter that level, and the star total shown assumes three stars per level.
 */
using UnityEngine;

public class GUITrophyMenuScript : BaseGuiScript
{
	[System.Serializable]
	public class TrophyIcon
	{
		public BackObjectsListScript.Types m_Type;
		public GameObject m_LockedPrefab;
		public GameObject m_UnlockedPrefab;
	}

	[System.Serializable]
	public class PlacementInfo
	{
		/// <summary>
		/// spaceY is indexed by row, so it needs numShelfs entries; objectsOffset is indexed by an
		/// object's position in RequestItems.
		/// </summary>
		public int numShelfs;
		public Vector3 startPos;
		public float[] spaceY;
		
		public Vector3[] objectsOffset;
		public Vector3 levelBtnOffset;
	}

	public UIScrollList m_List;
	public UIListItemContainer m_Top;
	public UIListItemContainer m_Item;
	public UIListItemContainer m_Bottom;
	public TrophyIcon[] m_TrophyIcons;
	public GameObject[] m_LevelBtnPrefabs;
	public GameObject m_Templates;
	
	public SpriteText m_StarsValue;
	
	public UIButton m_Back;


	public PlacementInfo m_Placement_2_3;
	public PlacementInfo m_Placement_3_4;
	public PlacementInfo m_Placement_9_16;
	public PlacementInfo m_Placement_10_16;


	
	private PlacementInfo m_PlacementCurrent;  
	
	/// <summary>
	/// Returns an empty TrophyIcon, whose prefabs are null, when no entry matches the type.
	/// </summary>
	TrophyIcon FindTrophyIcon(BackObjectsListScript.Types type)
	{
		for (int i=0; i<m_TrophyIcons.Length; i++)
		{
			if (type == m_TrophyIcons[i].m_Type)
			{
				return m_TrophyIcons[i];
			}
		}
		return new TrophyIcon();
	}

	void Start()
	{
		// The Back delegate is added once here, not on every Show.
		m_Back.AddValueChangedDelegate(BackBtnClick);
	}
	
	void Update()
	{
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
		{
			BackBtnClick(new UIButton());
		}
	}
	
	
	public override void Show()
	{
		base.Show();
		
		StartMusic();
		
		m_List.ClearList(true);
		
		float aspect = (float)Screen.width / (float)Screen.height;
		// Checks run in order, so 2:3 wins any overlap. An aspect of 0.64 is within 0.05 of both
		// 2/3 and 10/16 and picks 2:3. Only about 0.575 to 0.617 reaches 10:16, and anything
		// unmatched uses 9:16.
		float error = 0.05f;
		// 2:3
		if (Mathf.Abs(aspect - 2f/3f) < error) 
		{
			m_PlacementCurrent = m_Placement_2_3;
			print("use aspect 2:3");
		}
		else if (Mathf.Abs(aspect - 3f/4f) < error)
		{
			m_PlacementCurrent = m_Placement_3_4;
			print("use aspect 3:4");
		}
		else if (Mathf.Abs(aspect - 10f/16f) < error)
		{
			m_PlacementCurrent = m_Placement_10_16;
			print("user aspect 10:16");
		}
		else //9:16
		{
			m_PlacementCurrent = m_Placement_9_16;
			print("use aspect 9:16");
		}
		
		
		
		m_List.CreateItem(m_Top.gameObject);
		
		GameManScript.TrophyItemInfo[] infos = GameManScript.Instance.m_TrophyLevels;
		UIListItemContainer curItem;
		Vector3 curPos;
		curItem = null;
		curPos = new Vector3();
		
		int overallStars = 0;
		
		for (int i=0; i<infos.Length; i++)
		{
			// Statuses ordered after Complete count as earned stars: one step past Complete gives
			// 1. Lower statuses clamp to 0.
			int starUnlocked = (int)ProfileManScript.GetInstance().GetTrophyLevel(i).Status - (int)ProfileManScript.LevelStatus.Complete;
			if (starUnlocked < 0) starUnlocked = 0;
			overallStars += starUnlocked;
			
			// A new container starts at each row 0 and the previous one is added to the list. With
			// numShelfs 3, levels 0–2 share the first container and levels 3–5 the second.
			int row = i%m_PlacementCurrent.numShelfs;

			if (row == 0)
			{
				if (curItem != null) m_List.AddItem(curItem);
				GameObject obj = (GameObject)Instantiate(m_Item.gameObject);
				curItem = obj.GetComponent<UIListItemContainer>();
			}
		
			BackObjectsListScript.Types[] objects = infos[i].RequestItems;
			
			// The -0.01 z offset places the icons in front of the shelf.
			curPos = m_PlacementCurrent.startPos + new Vector3(0f, m_PlacementCurrent.spaceY[row], -0.01f);
			for (int j=0; j<objects.Length; j++)
			{				
				TrophyIcon icon = FindTrophyIcon(objects[j]);
				GameObject childObj;
				if (ProfileManScript.GetInstance().GetTrophyObjectState(objects[j]))
				{
					childObj = (GameObject)Instantiate(icon.m_UnlockedPrefab);
				}
				else
				{
					childObj = (GameObject)Instantiate(icon.m_LockedPrefab);
				}
				
				childObj.transform.parent = curItem.transform;
				childObj.transform.localPosition = curPos + m_PlacementCurrent.objectsOffset[j];
				childObj.transform.localRotation = Quaternion.identity;
				curItem.AddChild(childObj);
			}
			
			GameObject btnObj;
			int status = (int)ProfileManScript.GetInstance().GetTrophyLevel(i).Status;
			// The button prefab is chosen by the integer value of the level status.
			btnObj = (GameObject)Instantiate(m_LevelBtnPrefabs[status]);
			
			btnObj.transform.parent = curItem.transform;
			btnObj.transform.localPosition = curPos + m_PlacementCurrent.levelBtnOffset;
			btnObj.transform.localRotation = Quaternion.identity;
			
			UIButton btn = btnObj.GetComponent(typeof(UIButton)) as UIButton;
			btn.UpdateCollider();
			
			// The name carries the level index that LevelBtnClick parses.
			btn.name = i.ToString();
			if (status != (int)ProfileManScript.LevelStatus.Closed)
			{
				btn.AddValueChangedDelegate(LevelBtnClick);
			}
	
			curItem.AddChild(btnObj);
			

		}
		
		// Adds the last container, which may be only partly filled.
		if (curItem != null) m_List.AddItem(curItem);
		
		m_List.CreateItem(m_Bottom.gameObject);
		int overallTotal = infos.Length * 3;
		m_StarsValue.Text = overallStars +"/"+overallTotal;
		

		
		m_Templates.SetActive(false);
	}

	void LevelBtnClick(IUIObject obj)
	{
		UIButton btn = obj as UIButton;
		int level = int.Parse(btn.name);
			
		GameManScript.Instance.EnterTrophyLevel(level);
	}






	void BackBtnClick(IUIObject obj)
	{
		GameManScript.Instance.TemproraryLockInputUI();
		MenuManScript.Instance.Goto( MenuManScript.State.ThemeSelect );
	}
}
