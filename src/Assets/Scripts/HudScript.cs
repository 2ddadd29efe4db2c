/*
 * Drives the in-level HUD and the pause screen. Button callbacks handle pause, restart, level
 * select and sound settings through the game, level, profile and sound manager singletons. Paused
 * is the single switch between the HUD and pause objects, and setting it refreshes the pause
 * screen through UpdateHUD. Update applies a delayed pause, counts down a guard that ignores
 * restarts right after start, and fills the progress bar from the score against the star
 * thresholds. Once a restart click sets Blocked, pause and restart clicks are ignored.
 */
using UnityEngine;

public class HudScript : BaseGuiScript
{
	public float m_DblClickTime = 0.5f;
	
	public GameObject m_HudObject;
	public GameObject m_PauseObject;
	
	public UIButton m_PauseBtn;
	public UIButton m_HudRestartBtn;
	
	public UIButton m_PlayBtn;
	public UIButton m_RestartBtn;
	public UIButton m_LevelSelectBtn;
	public UIButton m_HelpBtn;
	public SpriteText m_ScoreText;
	public SpriteText m_BallsText;
	public SpriteText m_LevelText;
	public UIPanel m_PausePanel;
	
	public GUIStateButton m_SfxStateButton;
	public GUIStateButton m_MusicStateButton;
	
	public UIProgressBar m_ProgressBar;
	
	bool m_bPaused = false;
	bool m_bBlocked = false;
	/// <summary>
	/// Frames left before a requested pause or resume is applied; 0 means none is pending.
	/// </summary>
	int m_iNeedToPause = 0;
	int m_iNeedToResume = 0;
	float m_fLastClickTime = 0;
	
	/// <summary>
	/// Restarts are refused until this one-second countdown, run down by Update, drops below zero.
	/// </summary>
	float m_fRestartAvoidTimer = 1;
	bool m_bAvoidRestart = true;
	
	private void Awake()
	{
		
	}
	
	/// <summary>
	/// Music is started in Show instead, from the current theme's track list.
	/// </summary>
	public override void StartMusic()
	{
	}
	
	public override void Show ()
	{
		int themeIndex = GameManScript.Instance.CurrentTheme;
		int nextLevelIdx = GameManScript.Instance.CurrentLevel + 1;

		// The track is picked as (CurrentLevel + 1) modulo the track count; for example, 3 tracks
		// and CurrentLevel 4 give index 2. A theme with no tracks starts no track.
		string[] levelMusic = GameManScript.Instance.m_Themes[themeIndex].m_Musics;
		if (levelMusic.Length > 0)
			SoundManScript.GetInstance().StartMusic(levelMusic[nextLevelIdx % levelMusic.Length]);
		UpdateHUD();
		
		LevelScript.Instance.OnHudCreated();
		
		SoundManScript.GetInstance().UpdateSoundVolumes();
		
	}
	
	public override void Hide ()
	{
			
	}
	
	void Start () 
	{
		m_PauseBtn.AddValueChangedDelegate(PauseClick);
				
		m_PlayBtn.AddValueChangedDelegate(PlayClick);
		m_RestartBtn.AddValueChangedDelegate(RestartClick);
		m_HudRestartBtn.AddValueChangedDelegate(HudRestartClick);
		
		m_LevelSelectBtn.AddValueChangedDelegate(LevelSelectClick);
		m_HelpBtn.AddValueChangedDelegate(HelpClick);
		
		// A state of true means the sound is on, so the handlers invert it into a mute flag.
		m_SfxStateButton.StateChanged = SfxClick;
		m_MusicStateButton.StateChanged = MusicClick;
		
		//Fit pause panel to the screen size
		EZScreenPlacement place = m_PausePanel.gameObject.GetComponent(typeof(EZScreenPlacement)) as EZScreenPlacement;
		// The first animation parameter of both the show and hide transitions has its two vectors
		// multiplied by this coefficient on x and y, with z left as authored.
		float coef = EZScreenPlacement.GeResolutionCoef(place.ResolutionFlag, Screen.width);
	
		EZTransition transIn = m_PausePanel.GetTransition(0);
		EZTransition transOut = m_PausePanel.GetTransition(1);
		
		Vector3 v1 = transIn.animParams[0].vec;
		Vector3 v2 = transIn.animParams[0].vec2;
			
		Vector3 v3 = transOut.animParams[0].vec;
		Vector3 v4 = transOut.animParams[0].vec2;
		
		transIn.animParams[0].vec.Set(v1.x * coef, v1.y * coef, v1.z);
		transIn.animParams[0].vec2.Set(v2.x * coef, v2.y * coef, v2.z);
			
		transOut.animParams[0].vec.Set(v3.x * coef, v3.y * coef, v3.z);
		transOut.animParams[0].vec2.Set(v4.x * coef, v4.y * coef, v4.z);
	}
	
	void SfxClick(bool value)
	{
		// Only the sfx mute changes: the stored volumes and music mute are read back and rewritten
		// unchanged, then the live sound manager is updated to match.
		bool sfxMute = !value;
		
		float musicVolume = 0;
		float sfxVolume = 0;
		bool savedSfxMute;
		bool musicMute;
		ProfileManScript.GetInstance().GetSoundVolumes(out musicVolume, out sfxVolume, out savedSfxMute, out musicMute);
		ProfileManScript.GetInstance().SetSoundVolumes(sfxMute, musicMute, musicVolume, sfxVolume);
		
		SoundManScript.GetInstance().SfxMuted = sfxMute;
	}
	
	void MusicClick(bool value)
	{
		// Mirrors SfxClick for music, keeping the stored sfx mute and both volumes.
		bool musicMute = !value;
		
		float musicVolume = 0;
		float sfxVolume = 0;
		bool sfxMute;
		bool savedMusicMute;
		ProfileManScript.GetInstance().GetSoundVolumes(out musicVolume, out sfxVolume, out sfxMute, out savedMusicMute);
		ProfileManScript.GetInstance().SetSoundVolumes(sfxMute, musicMute, musicVolume, sfxVolume);
		
		SoundManScript.GetInstance().MusicMuted = musicMute;
	}
	
	void PauseClick(IUIObject obj)
	{
		if (m_bBlocked)
			return;
		
		if (LevelScript.Instance.IsLevelComplete ()) {
			return;
		}													

		// Update applies the pause five frames later rather than inside the click handler. Clicks
		// are ignored when blocked or after the level is complete.
		m_iNeedToPause = 5;
	}
	
	void CheatClick(IUIObject obj) 
	{
		if (m_bBlocked)
			return;
		
		LevelScript.Instance.Tmp_DestroyAllBlocks ();
	}
	
	void PlayClick(IUIObject obj)
	{
		// The game is unpaused only when the hide transition finishes, in OnTransitionComplete.
		m_PausePanel.AddTempTransitionDelegate(OnTransitionComplete);
		
		m_PausePanel.StartTransition(UIPanelManager.SHOW_MODE.HIDE_IN);
	}
	
	void OnTransitionComplete(UIPanelBase panel, EZTransition transition)
	{
		Paused = false;
		GameManScript.Instance.Paused = false;
	}
		
	void Update()
	{
		// Once m_bAvoidRestart drops, RestartClick and HudRestartClick accept clicks.
		if (m_bAvoidRestart)
		{
			m_fRestartAvoidTimer -= Time.deltaTime;
			if (m_fRestartAvoidTimer < 0)
			{
				m_bAvoidRestart = false;
			}
		}
		
		if (m_iNeedToPause > 0)
		{
			--m_iNeedToPause;
			if (m_iNeedToPause == 0)
			{
				Paused = true;
				GameManScript.Instance.Paused = true;
			}
		}
		if (m_iNeedToResume > 0)
		{
			--m_iNeedToResume;
			if (m_iNeedToResume == 0)
			{
				Paused = false;
				GameManScript.Instance.Paused = false;
				GameManScript.Instance.TemproraryLockInputUI();
			}
		}
		
		// The star thresholds split the bar into equal parts, one per threshold, and the score is
		// placed linearly within its part, which assumes ascending thresholds. With thresholds
		// 100, 200, 300 and a score of 150, i stops at 1, low is 100 and high is 200, so value =
		// 1/3 + 1/3 * 50 / 100 = 0.5. A score at or above the last threshold gives 1.
		if (m_bPaused == false)
		{
			int[] stard = LevelParamsScript.Instance.m_StarsScore;
			float part = 1.0f / stard.Length;
			int score = LevelScript.Instance.GetScore();
			
			int i = 0;
			for ( ; i < stard.Length; ++i)
			{
				if (score < stard[i])
					break;
			}
			float value = 1.0f;
	
			if (i != stard.Length)
			{
				// Below the first threshold the part starts from a score of 0; for example, a
				// score of 50 gives 1/3 * 50 / 100, about 0.17.
				int low = (i == 0) ? 0 : stard[i - 1];
				int high = stard[i];
	
				value = (part * i) + part * (score - low) / (high - low);
			}
			
			m_ProgressBar.Value = value;
		}
	}
	
	void RestartClick(IUIObject obj)
	{
		// Ignored while blocked, after the level is complete, or during the start guard. Otherwise
		// Blocked is set before restarting, so later restart clicks are refused.
		if (m_bBlocked || LevelScript.Instance.IsLevelComplete () || m_bAvoidRestart)
		{
			return;
		}
		
		m_bBlocked = true;
   		GameManScript.Instance.RestartLevel(AnalyticsManScript.LevelResult.GuiRestart);
	}
	
	void HudRestartClick(IUIObject obj)
	{
		// Same gate as RestartClick; only the reported LevelResult differs.
		if (m_bBlocked || LevelScript.Instance.IsLevelComplete () || m_bAvoidRestart)
		{
			return;
		}
		
		m_bBlocked = true;
   		GameManScript.Instance.RestartLevel(AnalyticsManScript.LevelResult.HudRestart);
	}
	
	void LevelSelectClick(IUIObject obj)
	{
		// The game manager's LevelSelect call comes first, then achievements are notified and the
		// level is deactivated and unpaused before the menu changes. Input is locked last. Trophy
		// levels return to the trophy room instead of level select.
		GameManScript.Instance.LevelSelect(AnalyticsManScript.LevelResult.GuiLevelSelect);
		
		AchieveManScript.Instance.OnEscapeFromLevel();
	
		LevelScript.Instance.SetInactive();
		GameManScript.Instance.Paused = false;
		
		if (GameManScript.Instance.InTrophyLevel()) {
			MenuManScript.Instance.Goto(MenuManScript.State.TrophyRoom);
		}
		else {
			MenuManScript.Instance.Goto(MenuManScript.State.LevelSelect);	
		}
		
		GameManScript.Instance.TemproraryLockInputUI();
	}
	
	void SfxMuteClick(IUIObject obj)
	{
		if (m_bBlocked)
			return;
		
		UIStateToggleBtn btn = obj as UIStateToggleBtn;
		if (btn)
		{
			bool sfxMute = btn.GetStateIndex(btn.StateName) == 0;
			
			float musicVolume = 0;
			float sfxVolume = 0;
			bool savedSfxMute;
			bool musicMute;
			ProfileManScript.GetInstance().GetSoundVolumes(out musicVolume, out sfxVolume, out savedSfxMute, out musicMute);
			ProfileManScript.GetInstance().SetSoundVolumes(sfxMute, musicMute, musicVolume, sfxVolume);
			
			SoundManScript.GetInstance().SfxMuted = sfxMute;
		}
	}
	
	void MusicMuteClick(IUIObject obj)
	{
		if (m_bBlocked)
			return;
		
		UIStateToggleBtn btn = obj as UIStateToggleBtn;
		if (btn)
		{
			bool musicMute = btn.GetStateIndex(btn.StateName) == 0;
			
			float musicVolume = 0;
			float sfxVolume = 0;
			bool sfxMute;
			bool savedMusicMute;
			ProfileManScript.GetInstance().GetSoundVolumes(out musicVolume, out sfxVolume, out sfxMute, out savedMusicMute);
			ProfileManScript.GetInstance().SetSoundVolumes(sfxMute, musicMute, musicVolume, sfxVolume);
			
			SoundManScript.GetInstance().MusicMuted = musicMute;
		}
	}

	private void UpdateHUD()
	{
		// Exactly one of the HUD and pause objects is active, chosen by m_bPaused.
		m_HudObject.SetActive(!m_bPaused);
		m_PauseObject.SetActive(m_bPaused);
		
		if (m_bPaused) {
			
			m_PausePanel.StartTransition(UIPanelManager.SHOW_MODE.SHOW_IN);
			
			// The toggles are synced from the sound manager each time the pause screen opens, with
			// true meaning not muted.
			m_SfxStateButton.State = !SoundManScript.GetInstance().SfxMuted;
			m_MusicStateButton.State = !SoundManScript.GetInstance().MusicMuted;
			
			// Help is hidden in trophy levels. Otherwise it is shown only when the profile records
			// the tutorial as shown for this theme and level.
			if (GameManScript.Instance.InTrophyLevel()) {
				m_HelpBtn.gameObject.SetActive(false);
			}
			else {
				int themeIndex = GameManScript.Instance.CurrentTheme;
				int levelIndex = GameManScript.Instance.CurrentLevel;
				bool tutorShown = ProfileManScript.GetInstance().IsTutorialShown(themeIndex, levelIndex); 
				
				m_HelpBtn.gameObject.SetActive(tutorShown);
			}
		}
	}

	public void SetScore(int Score)
	{
		m_ScoreText.Text = Score.ToString();
	}

	public void SetBalls(int NumBalls)
	{
		m_BallsText.Text = string.Empty;
	}
	
	public void SetLevel(int Level)
	{
		m_LevelText.Text = Level.ToString();
	}
	
	/// <summary>
	/// Setting this always calls UpdateHUD, which on true also starts the pause panel's show
	/// transition.
	/// </summary>
	public bool Paused
	{
		get {return m_bPaused;}
		set {m_bPaused = value; UpdateHUD();}
	}

	/// <summary>
	/// Set by the restart handlers; while true, pause and restart clicks do nothing.
	/// </summary>
	public bool Blocked
	{
		get {return m_bBlocked;}
		set {m_bBlocked = value;}
	}		

	/// <summary>
	/// Ignored in trophy levels, where UpdateHUD hides this button. Otherwise the tutorial flag for
	/// the current theme and level is marked false before the level restarts with the GuiTutorial
	/// result.
	/// </summary>
	void HelpClick(IUIObject obj)
	{					
		if (GameManScript.Instance.InTrophyLevel()) {
			return;
		}
		
		ProfileManScript.GetInstance().MarkTutorialShow(GameManScript.Instance.CurrentTheme, GameManScript.Instance.CurrentLevel, false);
		
       	GameManScript.Instance.RestartLevel(AnalyticsManScript.LevelResult.GuiTutorial);       	
    }
	
}
