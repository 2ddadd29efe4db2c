using UnityEngine;

// Gameplay events of a level (LevelScript, BlockScript, BackObjectsScript report them here):
// throws, knocked out blocks, combo / strike / lucky messages, statistics and the level's accuracy.
public class EventManScript : MonoBehaviour
{
	private static EventManScript m_Instance = null;

	// stars of the current level before this play, -1 when it was never completed (ProfileManScript.UpdateLevelResult)
	private int m_iPrevCompletedStars = -1;

	private bool m_bLevelActive = false;

	// the level's throws (counted again after the tutorial)
	private int m_iThrows = 0;
	private int m_iGoodThrows = 0;
	private int m_iBadThrows = 0;
	private bool m_bTableCleared = false;

	// the open throw: from OnBallThrown to the next throw or the level's end, because the blocks
	// it knocks off the table are reported only when they are rejected, after the next ball appeared
	private bool m_bThrowOpen = false;
	private int m_iThrowBlocks = 0;
	private int[] m_ThrowShapes = new int[(int)BlockScript.eBlockShape.eBS_Other];

	// frames to wait before looking for blocks left (destroyed blocks leave at the frame's end)
	private int m_iClearCheckFrames = 0;

	public static EventManScript GetInstance()
	{
		if (m_Instance == null)
		{
			GameObject go = GameObject.FindWithTag("EventMan");
			if (go)
				m_Instance = go.GetComponent(typeof(EventManScript)) as EventManScript;
		}
		return m_Instance;
	}

	public int PrevCompletedStars
	{
		get { return m_iPrevCompletedStars; }
	}

	// the play's throws, the tutorial left out (the analytics report)
	public int Throws
	{
		get { return m_iThrows; }
	}

	public int GoodThrows
	{
		get { return m_iGoodThrows; }
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		if (m_iClearCheckFrames > 0 && --m_iClearCheckFrames == 0)
			CheckTableCleared();
	}

	public void OnLevelStart(int level, bool newGame, bool restarting, int blocks, int balls)
	{
		m_iPrevCompletedStars = GetLevelStars(level);
		m_bLevelActive = true;
		StartCounts();
	}

	public void OnTutorialEnd()
	{
		StartCounts();
	}

	public void OnBallNew(BaseBonusScript.eBonusType t)
	{
		// the previous throw stays open: its blocks may still fall off the table
	}

	public void OnBallThrown(BaseBonusScript.eBonusType t)
	{
		if (!m_bLevelActive || InTutorial())
			return;

		CloseThrow();
		m_iThrows++;
		m_bThrowOpen = true;
		m_iThrowBlocks = 0;
		for (int i = 0; i < m_ThrowShapes.Length; i++)
			m_ThrowShapes[i] = 0;
	}

	public void OnBlockEvent(BlockScript.eBlockEvent e, BlockScript.eBlockShape shape, BaseBonusScript.eBonusType bonus)
	{
		// a touched block stays; out, destroyed and activated gift blocks leave the table
		// (but the light block, activated without a shape by LevelScript.GiveBonus, stays until it is out)
		if (e != BlockScript.eBlockEvent.eBE_OutBlock &&
			e != BlockScript.eBlockEvent.eBE_DestroySimpleBlock &&
			(e != BlockScript.eBlockEvent.eBE_ActivateGiftBlock || shape == BlockScript.eBlockShape.eBS_Other))
			return;
		if (!m_bLevelActive || InTutorial())
			return;

		ProfileManScript.Stats stats = ProfileManScript.GetInstance().GetStats();
		stats.BlocksDestroyed++;
		switch (shape)
		{
		case BlockScript.eBlockShape.eBS_Cube:
			stats.Cubes++;
			break;
		case BlockScript.eBlockShape.eBS_Pyramide:
			stats.Pyramids++;
			break;
		case BlockScript.eBlockShape.eBS_Sphere:
			stats.Spheres++;
			break;
		case BlockScript.eBlockShape.eBS_Box:
			stats.Boxes++;
			break;
		case BlockScript.eBlockShape.eBS_Cylinder:
			stats.Cylinders++;
			break;
		}

		if (!m_bThrowOpen)
			return;

		m_iThrowBlocks++;
		if (m_iThrowBlocks >= 3)
			AddCountMsg(BaseBonusScript.eBonusType.eBonus_BlocksInRow, "COMBO_BLOCKS_IN_ROW", m_iThrowBlocks);

		if (shape != BlockScript.eBlockShape.eBS_Other)
		{
			int sameShape = ++m_ThrowShapes[(int)shape];
			if (sameShape >= 3)
				AddCountMsg(BaseBonusScript.eBonusType.eBonus_BlocksOneShape, "COMBO_ONE_SHAPE", sameShape);
		}

		m_iClearCheckFrames = 2;
	}

	public void OnHitBackObject(BackObjectsListScript.Types t, bool firstTime)
	{
		MsgStackScript msgStack = GetMsgStack();
		if (msgStack != null)
			msgStack.AddMsg(BaseBonusScript.eBonusType.eBonus_BackObjectHit, GetText(firstTime ? "OBJECT_COLLECTED" : "OBJECT_HIT"), 1);
	}

	public void OnLevelEnd(bool win, int balls)
	{
		if (!m_bLevelActive)
			return;

		if (win)
		{
			m_iClearCheckFrames = 0;
			CheckTableCleared();
		}
		CloseThrow();
		m_bLevelActive = false;

		ProfileManScript profile = ProfileManScript.GetInstance();
		profile.SaveLevelAccuracy(m_iGoodThrows, m_iBadThrows);
		if (win)
			profile.IncNumCompletedLevels();
		else
			profile.IncNumFailedLevels();
		profile.SaveStats();
	}

	private void StartCounts()
	{
		m_iThrows = 0;
		m_iGoodThrows = 0;
		m_iBadThrows = 0;
		m_bTableCleared = false;
		m_bThrowOpen = false;
		m_iThrowBlocks = 0;
		m_iClearCheckFrames = 0;
	}

	// a throw that knocked out nothing is a bad shot
	public void CloseThrow()
	{
		if (!m_bThrowOpen)
			return;

		m_bThrowOpen = false;
		if (m_iThrowBlocks > 0)
		{
			m_iGoodThrows++;
		}
		else
		{
			m_iBadThrows++;
			ProfileManScript.GetInstance().GetStats().BallBadShots++;
		}
	}

	// no block left after the open throw knocked some out: a strike on the first throw, else a lucky throw
	private void CheckTableCleared()
	{
		if (!m_bLevelActive || m_bTableCleared || !m_bThrowOpen || m_iThrowBlocks == 0)
			return;
		if (GameObject.FindWithTag("Block") != null || GameObject.FindWithTag("LightBlock") != null)
			return;

		m_bTableCleared = true;
		MsgStackScript msgStack = GetMsgStack();
		if (msgStack == null)
			return;

		if (m_iThrows == 1)
			msgStack.AddStrikeMsg(GetText("COMBO_STRIKE"));
		else
			msgStack.AddMsg(BaseBonusScript.eBonusType.eBonus_Lucky, GetText("COMBO_LUCKY"), 1);
	}

	private void AddCountMsg(BaseBonusScript.eBonusType type, string key, int count)
	{
		MsgStackScript msgStack = GetMsgStack();
		if (msgStack != null)
			msgStack.AddMsg(type, GetText(key).Replace("{0}", count.ToString()), count);
	}

	private int GetLevelStars(int level)
	{
		ProfileManScript profile = ProfileManScript.GetInstance();
		GameManScript gameMan = GameManScript.Instance;
		if (profile == null || gameMan == null)
			return -1;

		ProfileManScript.LevelInfo info;
		if (gameMan.InTrophyLevel())
			info = profile.GetTrophyLevel(level);
		else
			info = profile.GetLevelInfo(gameMan.CurrentTheme, level);

		if (info.Status < ProfileManScript.LevelStatus.Complete)
			return -1;
		return (int)info.Status - (int)ProfileManScript.LevelStatus.Complete;
	}

	private static bool InTutorial()
	{
		LevelScript level = LevelScript.Instance;
		return level != null && level.m_TutorialState;
	}

	private static MsgStackScript GetMsgStack()
	{
		LevelScript level = LevelScript.Instance;
		return level != null ? level.MsgStackScript : null;
	}

	private static string GetText(string key)
	{
		return AvalonLocalization.instance.GetString(key);
	}
}
