using UnityEngine;

// Achievements: each earned once per profile, kept in PlayerPrefs under the profile's prefix,
// popped up in a level, reported to analytics and sent to Google Play when signed in.
public class AchieveManScript : MonoBehaviour
{
	// one per trigger, in the order of AchStackScript.MsgPrefabs
	public enum EAchieve
	{
		Social,				// facebook / twitter button of the main menu
		Credits,			// the credits shown
		BackWall,			// a thrown ball hits the back wall
		EscapeFromLevel,	// level select from the pause panel
		FirstObject,		// a collectable object hit
		AllObjects,			// every object collected (level end)
		ScoreRecord,		// a level's score record beaten
		LevelStars3,		// 3 stars on a level
		ThemeStars3,		// 3 stars on every level of a theme
		TimePlayed			// m_TimePlayedToAchieve seconds played
	}

	private const int AchievesCount = (int)EAchieve.TimePlayed + 1;

	// localization keys of the pop-up texts, in EAchieve order
	private static readonly string[] s_TextKeys = {
		"ACH_SOCIAL", "ACH_CREDITS", "ACH_BACK_WALL", "ACH_ESCAPE", "ACH_FIRST_OBJECT",
		"ACH_ALL_OBJECTS", "ACH_SCORE_RECORD", "ACH_LEVEL_STARS3", "ACH_THEME_STARS3", "ACH_TIME_PLAYED" };

	public float m_TimePlayedToAchieve = 3600.0f;

	private static AchieveManScript m_Instance = null;

	// earned flags of the profile m_Prefix (loaded when the profile changes)
	private bool[] m_Earned = null;
	private string m_Prefix = null;

	public static AchieveManScript Instance
	{
		get
		{
			if (m_Instance == null)
			{
				GameObject go = GameObject.FindWithTag("AchieveMan");
				if (go)
					m_Instance = go.GetComponent(typeof(AchieveManScript)) as AchieveManScript;
			}
			return m_Instance;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public static void ResetForProfile(string profileKeyPrefix)
	{
		for (int i = 0; i < AchievesCount; i++)
			PlayerPrefs.SetInt(GetKey(profileKeyPrefix, (EAchieve)i), 0);

		if (m_Instance != null)
			m_Instance.m_Earned = null;
	}

	public void ReloadAchieves()
	{
		m_Earned = null;
		GetEarned();
	}

	public void SetAchive(EAchieve a)
	{
		int index = (int)a;
		if (index < 0 || index >= AchievesCount)
			return;

		bool[] earned = GetEarned();
		if (earned[index])
			return;

		earned[index] = true;
		PlayerPrefs.SetInt(GetKey(m_Prefix, a), 1);

		LevelScript level = LevelScript.Instance;
		GameManScript gameMan = GameManScript.Instance;

		if (level != null && level.AchStackScript != null)
			level.AchStackScript.AddMsg(a, AvalonLocalization.instance.GetString(s_TextKeys[index]));

		AnalyticsManScript analytics = AnalyticsManScript.Instance;
		if (analytics != null)
		{
			AnalyticsManScript.AchieveItem item = new AnalyticsManScript.AchieveItem();
			item.AchieveID = a.ToString();
			if (level != null && gameMan != null)
			{
				item.Level = gameMan.CurrentLevelLinear;
				item.CollectionLevel = gameMan.InTrophyLevel();
			}
			analytics.ReportAchieveInfo(item);
		}

		if (Gpg.Game.IsConnected)
			SendToGooglePlay(a);
	}

	public void PostAchievesToGooglePlay()
	{
		if (!Gpg.Game.IsConnected)
			return;

		bool[] earned = GetEarned();
		for (int i = 0; i < AchievesCount; i++)
		{
			if (earned[i])
				SendToGooglePlay((EAchieve)i);
		}
	}

	public void OnTimePlayedChanged(float timePlayed)
	{
		if (timePlayed >= m_TimePlayedToAchieve)
			SetAchive(EAchieve.TimePlayed);
	}

	public void OnBackWallHit()
	{
		SetAchive(EAchieve.BackWall);
	}

	public void OnEscapeFromLevel()
	{
		SetAchive(EAchieve.EscapeFromLevel);
	}

	public void OnHitBackObject()
	{
		SetAchive(EAchieve.FirstObject);
	}

	// the hit object has just been added to the collection
	public void OnHitBackObjectLevelEnd()
	{
		if (ProfileManScript.GetInstance().IsAllTrophyObjectsGets())
			SetAchive(EAchieve.AllObjects);
	}

	public void OnUpdateScoreRecord()
	{
		SetAchive(EAchieve.ScoreRecord);
	}

	// the level's result is already in the profile
	public void OnPostLevelEnd()
	{
		ProfileManScript profile = ProfileManScript.GetInstance();
		GameManScript gameMan = GameManScript.Instance;

		if ((gameMan != null && gameMan.LevelStars >= 3) || profile.GetNumLevelsComplete3() > 0)
			SetAchive(EAchieve.LevelStars3);

		if (profile.GetNumThemesComplete3() > 0)
			SetAchive(EAchieve.ThemeStars3);
	}

	private bool[] GetEarned()
	{
		string prefix = ProfileManScript.GetInstance().GetProfilePrefix();
		if (m_Earned == null || prefix != m_Prefix)
		{
			m_Prefix = prefix;
			m_Earned = new bool[AchievesCount];
			for (int i = 0; i < AchievesCount; i++)
				m_Earned[i] = PlayerPrefs.GetInt(GetKey(prefix, (EAchieve)i), 0) != 0;
		}
		return m_Earned;
	}

	private static string GetKey(string profileKeyPrefix, EAchieve a)
	{
		return profileKeyPrefix + "_Achieve_" + a.ToString();
	}

	private void SendToGooglePlay(EAchieve a)
	{
		Gpg.Game.UnlockAchievement(a.ToString());
	}
}
