/*
 * Tracks which theme or trophy level is being played, starts it through the menu's loading state,
 * records the play's result in the profile and sends one analytics report per play. A play runs
 * EnterLevel or EnterTrophyLevel, then StartLevel, which calls BeginPlay to reset the result
 * fields. LevelPreEnd or PreGameOver records the end, and LevelComplete or GameOver shows the
 * matching menu. RestartLevel, LevelSelect and NextLevel then report and call LeaveLevel.
 * BeginPlay clears m_bResultReported and ReportLevelResult sets it, so only the first way out of a
 * play is reported. TemproraryLockInputUI sets a deadline, and Update clears UIManager.blockInput
 * once real time passes it.
 */
using UnityEngine;

// The game's flow manager: themes and levels, a level's result, navigation between levels and menus.
// Lives across scenes (tag "GameMan"); LevelScript instantiates its prefab when none exists.
public class GameManScript : MonoBehaviour
{
	/// <summary>
	/// Serializable so the inspector can fill m_Themes; an index into m_Levels is the level number
	/// that EnterLevel and StartLevel take.
	/// </summary>
	[System.Serializable]
	public class ThemeInfo
	{
		public string[]	m_Levels;		// level scene names
		public int		m_StarsToOpen;
		public string[]	m_Musics;
	}

	/// <summary>
	/// Its index in m_TrophyLevels is the level number EnterTrophyLevel passes on; StartLevel
	/// refuses the level while the profile keeps it Closed.
	/// </summary>
	[System.Serializable]
	public class TrophyItemInfo
	{
		public BackObjectsListScript.Types[] RequestItems;
		public string	m_Level;		// trophy level scene name
	}

	public ThemeInfo[]		m_Themes;
	public TrophyItemInfo[]	m_TrophyLevels;
	public bool				m_AlwaysShowTutorial	= false;
	/// <summary>
	/// With the default 3, PreGameOver offers a skip once a theme level that was never completed
	/// has a RestartsCount of 3 or more.
	/// </summary>
	public int				m_RestartsToOfferSkip	= 3;
	/// <summary>
	/// Measured in real time, so the lock still runs out while a pause holds timeScale at 0.
	/// </summary>
	public float			m_LockInputTime			= 0.5f;
	public AudioClip		m_LevelCompleteSound;

	// suffix of the store keys (a build variant sets it)
	static public string	AppPostfix				= string.Empty;

	/// <summary>
	/// An index into the current theme's m_Levels, or into m_TrophyLevels when m_bInTrophyLevel is
	/// true.
	/// </summary>
	private int		m_CurrentLevel;
	private bool	m_bInTrophyLevel;
	private bool	m_bPaused;

	// result of the current play
	private int		m_LevelScore;
	private int		m_LevelStars;
	private int		m_OldLevelRecord;
	private bool	m_bNewRecord;
	private bool	m_bRecordUpdated;
	/// <summary>
	/// -1 means this play opened no theme.
	/// </summary>
	private int		m_NewThemeOpened		= -1;
	private bool	m_bOfferSkip;
	private bool	m_bLevelEnded;
	/// <summary>
	/// Starts true, so ReportLevelResult does nothing before the first BeginPlay.
	/// </summary>
	private bool	m_bResultReported		= true;
	/// <summary>
	/// Snapshot taken by BeginPlay so CheckThemeComplete reports a theme's completion once; trophy
	/// plays start with it true and never report.
	/// </summary>
	private bool	m_bThemeWasComplete;
	private bool	m_bPrevHitBackObject;

	private float	m_fUnlockInputTime;
	private bool	m_bGameCenterInited;

	static private GameManScript m_Instance = null;
	/// <summary>
	/// Cached after the first successful lookup; stays null while no object carries the tag.
	/// </summary>
	static public GameManScript Instance
	{
		get
		{
			if (m_Instance == null)
			{
				GameObject go = GameObject.FindWithTag("GameMan");
				if (go)
					m_Instance = go.GetComponent(typeof(GameManScript)) as GameManScript;
			}
			return m_Instance;
		}
	}

	static public void LockOrientation()
	{
		Screen.orientation = ScreenOrientation.Portrait;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		// Clears any blockInput set by other code as well, as soon as the last deadline has
		// passed.
		if (UIManager.blockInput && Time.realtimeSinceStartup >= m_fUnlockInputTime)
			UIManager.blockInput = false;
	}

	// state

	public int NumThemes
	{
		get { return m_Themes != null ? m_Themes.Length : 0; }
	}

	public int NumLevels
	{
		// Needs m_Themes set and CurrentTheme in range; unlike NumThemes it has no null check.
		get { return m_Themes[CurrentTheme].m_Levels.Length; }
	}

	// kept in the profile
	public int CurrentTheme
	{
		get { return ProfileManScript.GetInstance().CurrentTheme; }
	}

	public int CurrentLevel
	{
		get { return m_CurrentLevel; }
	}

	public int CurrentLevelLinear
	{
		get
		{
			// Trophy levels count from 1, so trophy level 0 reports as 1; theme levels take the
			// profile's LinearIndex.
			if (m_bInTrophyLevel)
				return m_CurrentLevel + 1;
			return ProfileManScript.GetInstance().GetLevelInfo(CurrentTheme, m_CurrentLevel).LinearIndex;
		}
	}

	public bool InTrophyLevel()
	{
		return m_bInTrophyLevel;
	}

	public bool CurrentLevelCompletedBefore
	{
		get
		{
			ProfileManScript prof = ProfileManScript.GetInstance();
			ProfileManScript.LevelInfo info = m_bInTrophyLevel ? prof.GetTrophyLevel(m_CurrentLevel) : prof.GetLevelInfo(CurrentTheme, m_CurrentLevel);
			return info.Status >= ProfileManScript.LevelStatus.Complete;
		}
	}

	public int LevelScore { get { return m_LevelScore; } }
	public int LevelStars { get { return m_LevelStars; } }
	public bool NewRecord { get { return m_bNewRecord; } }
	public bool RecordUpdated { get { return m_bRecordUpdated; } }
	public int NewThemeOpened { get { return m_NewThemeOpened; } }

	public int GetOldLevelRecord()
	{
		return m_OldLevelRecord;
	}

	public bool Paused
	{
		get { return m_bPaused; }
		set
		{
			// timeScale is written even when the value is unchanged, but OnPause or OnResume goes
			// out only on a real change, to every GameObject found.
			Time.timeScale = value ? 0f : 1f;
			if (m_bPaused == value)
				return;
			m_bPaused = value;
			Object[] objects = FindObjectsOfType(typeof(GameObject));
			foreach (Object obj in objects)
			{
				GameObject go = obj as GameObject;
				if (go)
					go.SendMessage(value ? "OnPause" : "OnResume", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	// navigation

	public void EnterTheme(int theme)
	{
		// Moves to LevelSelect only when the theme index was accepted.
		if (EnterThemeSilent(theme))
			MenuManScript.Instance.Goto(MenuManScript.State.LevelSelect);
	}

	public bool EnterThemeSilent(int theme)
	{
		if (theme < 0 || theme >= NumThemes)
			return false;
		ProfileManScript.GetInstance().CurrentTheme = theme;
		return true;
	}

	public void EnterLevel(int level, bool restart)
	{
		StartLevel(false, level, restart);
	}

	public void EnterTrophyLevel(int level)
	{
		StartLevel(true, level, false);
	}

	public void RestartLevel(AnalyticsManScript.LevelResult result)
	{
		// Reported before LeaveLevel so the report sees the play's state, including the live score
		// of a level that never ended.
		ReportLevelResult(result);
		LeaveLevel();
		StartLevel(m_bInTrophyLevel, m_CurrentLevel, true);
	}

	public void LevelSelect(AnalyticsManScript.LevelResult result)
	{
		// the caller goes to the menu it wants
		ReportLevelResult(result);
		LeaveLevel();
	}

	public void NextLevel(bool skipped)
	{
		ReportLevelResult(skipped ? AnalyticsManScript.LevelResult.EndSkip : AnalyticsManScript.LevelResult.EndNextLevel);
		LeaveLevel();

		MenuManScript menu = MenuManScript.Instance;
		MenuManScript.State state;
		if (m_bInTrophyLevel)
		{
			state = MenuManScript.State.TrophyRoom;
		}
		else
		{
			CheckThemeComplete();	// a skipped last level completes a theme too
			// With 10 levels, finishing level 9 makes next 10, so the theme select menu opens
			// instead of a level.
			int next = m_CurrentLevel + 1;
			if (next >= NumLevels)
				state = MenuManScript.State.ThemeSelect;
			else if (ProfileManScript.GetInstance().GetLevelInfo(CurrentTheme, next).Status == ProfileManScript.LevelStatus.Closed)
				state = MenuManScript.State.LevelSelect;
			else
			{
				StartLevel(false, next, false);
				// Returns before the input lock, which only guards the menu changes below.
				return;
			}
		}
		TemproraryLockInputUI();
		menu.Goto(state);
	}

	private void StartLevel(bool trophy, int level, bool restart)
	{
		ProfileManScript prof = ProfileManScript.GetInstance();
		string scene;
		if (trophy)
		{
			// An out-of-range or still Closed trophy level is refused without touching any state.
			if (m_TrophyLevels == null || level < 0 || level >= m_TrophyLevels.Length)
				return;
			if (prof.GetTrophyLevel(level).Status == ProfileManScript.LevelStatus.Closed)
				return;
			scene = m_TrophyLevels[level].m_Level;
		}
		else
		{
			if (level < 0 || level >= NumLevels)
				return;
			scene = m_Themes[CurrentTheme].m_Levels[level];
		}
		// Checked before any state changes, so a refused load leaves the current level, counters
		// and pause untouched.
		if (!MenuManScript.Instance.CanGoto(MenuManScript.State.LevelLoading))
			return;

		m_bInTrophyLevel = trophy;
		m_CurrentLevel = level;
		if (!restart)
			prof.IncNumStartedLevels();
		else
		{
			prof.IncNumRestartedLevels();
			if (!trophy)
				prof.IncLevelRestart(CurrentTheme, level);
			LevelScript.Restart();
		}
		// Unpauses before the new play so timeScale is back to 1 when the level loads.
		Paused = false;
		BeginPlay();
		MenuManScript.Instance.GotoLoadingLevel(scene);
	}

	private void LeaveLevel()
	{
		Paused = false;
		ProfileManScript.GetInstance().SaveStats();
	}

	// a new play of the current level begins
	private void BeginPlay()
	{
		m_LevelScore = 0;
		m_LevelStars = 0;
		m_OldLevelRecord = 0;
		m_bNewRecord = false;
		m_bRecordUpdated = false;
		m_NewThemeOpened = -1;
		m_bOfferSkip = false;
		m_bLevelEnded = false;
		m_bResultReported = false;
		m_bThemeWasComplete = m_bInTrophyLevel || IsThemeComplete();
	}

	// results

	public void LevelPreEnd(int score)
	{
		m_bLevelEnded = true;
		m_LevelScore = score;
		m_LevelStars = CalcStars(score);
		m_NewThemeOpened = -1;

		ProfileManScript prof = ProfileManScript.GetInstance();
		m_bPrevHitBackObject = IsLevelBackObjectCollected(prof);
		m_OldLevelRecord = prof.GetCurrentLevelRecord();
		// Relies on the star statuses following Complete in the enum: 2 stars gives Complete + 2.
		ProfileManScript.LevelStatus status = ProfileManScript.LevelStatus.Complete + m_LevelStars;

		if (m_bInTrophyLevel)
		{
			// keep the best stars
			ProfileManScript.LevelStatus oldStatus = prof.GetTrophyLevel(m_CurrentLevel).Status;
			if (oldStatus > status)
				status = oldStatus;
			// Which themes were open before the update, so the themes the trophy result opens can
			// be found by comparing afterwards; if several open, the highest index is kept.
			bool[] wasOpened = new bool[NumThemes];
			for (int i = 0; i < wasOpened.Length; i++)
				wasOpened[i] = prof.GetThemeStatus(i) == ProfileManScript.ThemeStatus.Opened;

			m_bNewRecord = prof.UpdateTrophyLevelResult(m_CurrentLevel, status, score);
			// A first completion with no earlier record counts as a new record but not as an
			// updated one.
			m_bRecordUpdated = m_bNewRecord && m_OldLevelRecord != 0;
			for (int i = 0; i < wasOpened.Length; i++)
			{
				if (!wasOpened[i] && prof.GetThemeStatus(i) == ProfileManScript.ThemeStatus.Opened)
					m_NewThemeOpened = i;
			}
		}
		else
		{
			m_bNewRecord = prof.UpdateLevelResult(CurrentTheme, m_CurrentLevel, status, score, out m_NewThemeOpened, out m_bRecordUpdated);
			CheckThemeComplete();
		}
	}

	public void LevelComplete()
	{
		if (m_LevelCompleteSound != null)
		{
			SoundManScript sound = SoundManScript.GetInstance();
			// Plays on this object's own AudioSource at the effects volume, or at full volume
			// without a SoundManScript.
			audio.clip = m_LevelCompleteSound;
			audio.volume = sound != null ? sound.SfxVolume : 1f;
			audio.Play();
		}
		MenuManScript.Instance.Goto(MenuManScript.State.LevelComplete);
	}

	public void PreGameOver()
	{
		m_bLevelEnded = true;
		ProfileManScript prof = ProfileManScript.GetInstance();
		m_bPrevHitBackObject = IsLevelBackObjectCollected(prof);
		// a level restarted again and again without ever being completed may be skipped
		m_bOfferSkip = !m_bInTrophyLevel && !CurrentLevelCompletedBefore
			&& prof.GetLevelInfo(CurrentTheme, m_CurrentLevel).RestartsCount >= m_RestartsToOfferSkip;
	}

	public void GameOver(int score)
	{
		m_LevelScore = score;
		MenuManScript.Instance.Goto(m_bOfferSkip ? MenuManScript.State.SkipLevel : MenuManScript.State.GameOver);
	}

	private int CalcStars(int score)
	{
		LevelParamsScript levelParams = LevelParamsScript.Instance;
		if (levelParams == null || levelParams.m_StarsScore == null)
			return 0;
		int[] starsScore = levelParams.m_StarsScore;
		int stars = 0;
		// Counts the thresholds met in order and stops at the first one missed, capped at 3:
		// thresholds {100, 200, 300} with a score of 250 give 2 stars.
		while (stars < starsScore.Length && stars < 3 && score >= starsScore[stars])
			stars++;
		return stars;
	}

	private bool IsThemeComplete()
	{
		ProfileManScript prof = ProfileManScript.GetInstance();
		return prof.Theme_GetLevelsComplete(CurrentTheme) == prof.Theme_GetLevelsCount(CurrentTheme);
	}

	private bool IsLevelBackObjectCollected(ProfileManScript prof)
	{
		BackObjectsManScript man = FindObjectOfType(typeof(BackObjectsManScript)) as BackObjectsManScript;
		// False when the scene has no BackObjectsManScript or it has no ObjectPrefab; otherwise
		// the profile's state for that object's type.
		return man != null && man.ObjectPrefab != null && prof.GetTrophyObjectState(man.m_Type);
	}

	// analytics

	private void CheckThemeComplete()
	{
		if (m_bThemeWasComplete || !IsThemeComplete())
			return;
		m_bThemeWasComplete = true;
		AnalyticsManScript analytics = AnalyticsManScript.Instance;
		if (analytics == null)
			return;
		ProfileManScript prof = ProfileManScript.GetInstance();
		AnalyticsManScript.ThemeCompleteItem item = new AnalyticsManScript.ThemeCompleteItem();
		item.Theme = CurrentTheme + 1;
		item.ThemesStars = new int[NumThemes];
		for (int i = 0; i < NumThemes; i++)
			item.ThemesStars[i] = prof.Theme_GetStarsEarned(i);
		int stars, maxStars;
		prof.GetTrophyInfo(out stars, out maxStars);
		item.CollectionStars = stars;
		analytics.ReportThemeCompleteInfo(item);
	}

	// one report a play: the first way out of the level counts
	private void ReportLevelResult(AnalyticsManScript.LevelResult result)
	{
		if (m_bResultReported)
			return;
		m_bResultReported = true;
		AnalyticsManScript analytics = AnalyticsManScript.Instance;
		if (analytics == null)
			return;
		ProfileManScript prof = ProfileManScript.GetInstance();
		// A play left before it ended has no stored value yet, so it is taken now.
		if (!m_bLevelEnded)
			m_bPrevHitBackObject = IsLevelBackObjectCollected(prof);
		LevelScript level = LevelScript.Instance;
		EventManScript events = EventManScript.GetInstance();
		if (events != null)
			events.CloseThrow();	// a level left during a throw

		AnalyticsManScript.LevelTableItem item = new AnalyticsManScript.LevelTableItem();
		item.Level = CurrentLevelLinear;
		item.CollectionLevel = m_bInTrophyLevel;
		item.Duration = level != null ? level.LevelDurationInSec : 0;	// from the tutorial's end
		item.PrevCompletedStars = events != null ? events.PrevCompletedStars : -1;
		item.PrevHitBackObject = m_bPrevHitBackObject;
		item.HitBackObject = level != null && level.BackObjectHitType != BackObjectsListScript.Types.Types_Max;
		// An ended play reports the score stored at its end; one left midway reports the level's
		// current score, or 0 without a level.
		item.Scores = m_bLevelEnded ? m_LevelScore : (level != null ? level.GetScore() : 0);
		item.Stars = m_LevelStars;
		item.NumBallThrows = events != null ? events.Throws : 0;
		item.NumGoodThrows = events != null ? events.GoodThrows : 0;
		item.LevelResult = result;
		analytics.ReportLevelAnalyticsInfo(item);
	}

	// input lock against double taps while a screen changes

	public void TemproraryLockInputUI()
	{
		UIManager.blockInput = true;
		m_fUnlockInputTime = Time.realtimeSinceStartup + m_LockInputTime;
	}

	// Google Play Games (leaderboard)

	public void InitGameCenter()
	{
		if (m_bGameCenterInited)
			return;
		// Set before the attempt, so a connection that throws is printed and not tried again.
		m_bGameCenterInited = true;
		try
		{
			if (!Gpg.Game.IsConnected)
				Gpg.Game.Connect();	// silent: the menu's buttons sign in
		}
		catch (System.Exception e)
		{
			print("Google Play Games not connected: " + e.Message);
		}
	}

	// posted again on each connection (GUIMainMenuScript subscribes it to OnConnected)
	public void PostScoresToLeaderBoard()
	{
		if (Gpg.Game.IsConnected)
			Gpg.Game.SubmitScore(ProfileManScript.GetInstance().GetTotalScore());
	}

	public void ShowLeaderBoard()
	{
		// the board shows the latest total; the caller signs in or opens the board
		PostScoresToLeaderBoard();
	}
}
