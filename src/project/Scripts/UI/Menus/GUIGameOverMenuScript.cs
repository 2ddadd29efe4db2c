/*
 * Game-over menu: Show picks one of two button panels by whether the current level was completed
 * before, wires that panel's buttons, and sets the theme plate, level number, sounds and avatar
 * animation, while Hide unwires the same set, so Show and Hide must pair while that flag is
 * unchanged. The blocked flag lets only the first click per showing act.
 */
using UnityEngine;

public class GUIGameOverMenuScript : BaseGuiScript 
{
	public GameObject m_WithNextBtnPanel;
	public GameObject m_WithoutNextBtnPanel;
		
	public UIButton m_LevelSelectBtn;
	public UIButton m_RestartBtn;
	
	public UIButton m_Next_RestartBtn;
	public UIButton m_Next_LevelSelectBtn;
	public UIButton m_Next_NextBtn;	
	
	public SpriteText m_LevelValue;
	
	public PackedSprite AvatarPlate;

	public AudioSourceHelperScript m_ShowingSound; 
	
	public SuperSprite m_AvatarSprite;
	public AudioSourceHelperScript m_AvatarSound;
	
	/// <summary>
	/// Reset on each Show; set by the first click so later clicks are ignored.
	/// </summary>
	private bool blocked = false;
	
	public GUIGameOverMenuScript() 
	{
		
	}
	
	void Awake()
	{
		
	}

	public override void Hide ()
	{		
		// Reads the same flag as Show to remove exactly the delegates Show added; if it changed in
		// between, the other set's delegates stay attached.
		bool nextVisible = GameManScript.Instance.CurrentLevelCompletedBefore;
		if(nextVisible)
		{
			m_Next_NextBtn.RemoveValueChangedDelegate(NextClick);
			m_Next_LevelSelectBtn.RemoveValueChangedDelegate(LevelSelectClick);
			m_Next_RestartBtn.RemoveValueChangedDelegate(RestartClick);
		}
		else
		{
			m_LevelSelectBtn.RemoveValueChangedDelegate(LevelSelectClick);
			m_RestartBtn.RemoveValueChangedDelegate(RestartClick);
		}
		
	}
	
	public override void Show()
	{
		base.Show();
		
		blocked = false;
		
		AvatarScript.GetInstance().Hide();

		bool nextVisible = GameManScript.Instance.CurrentLevelCompletedBefore;
		m_WithNextBtnPanel.SetActive(nextVisible);
		m_WithoutNextBtnPanel.SetActive(!nextVisible);
		if(nextVisible)
		{
			m_Next_NextBtn.AddValueChangedDelegate(NextClick);
			m_Next_LevelSelectBtn.AddValueChangedDelegate(LevelSelectClick);
			m_Next_RestartBtn.AddValueChangedDelegate(RestartClick);
		}
		else
		{
			m_LevelSelectBtn.AddValueChangedDelegate(LevelSelectClick);
			m_RestartBtn.AddValueChangedDelegate(RestartClick);
		}

		
		// Plays animation 0 from a theme-dependent position and pauses it immediately, leaving a
		// static plate.
		AvatarPlate.PlayAnim (0, GameManScript.Instance.CurrentTheme);
		AvatarPlate.PauseAnim();

		m_LevelValue.Text = GameManScript.Instance.CurrentLevelLinear.ToString();
		
		if(m_ShowingSound != null)
			m_ShowingSound.Play();
		
		if (m_AvatarSprite != null)
		{
			m_AvatarSprite.PlayAnim (0);
			if (m_AvatarSound != null)
			m_AvatarSound.Play();
		}

	}
	
	void LevelSelectClick(IUIObject obj)
	{
		if(blocked)
			return;
		
		blocked = true;
		
		GameManScript.Instance.LevelSelect(AnalyticsManScript.LevelResult.EndLevelSelect);
		
		// In a trophy level, level select advances to the next level instead of opening the
		// level-select menu.
		if (GameManScript.Instance.InTrophyLevel())
		{
			GameManScript.Instance.NextLevel(false);
			return;
		}

		GameManScript.Instance.TemproraryLockInputUI();
		MenuManScript.Instance.Goto(MenuManScript.State.LevelSelect);
	}
	
	void RestartClick(IUIObject obj)
	{
		if(blocked)
			return;
		
		blocked = true;
		
		GameManScript.Instance.RestartLevel(AnalyticsManScript.LevelResult.EndRestart);
	}
	
	void NextClick(IUIObject obj)
	{		
		if(blocked)
			return;
		
		blocked = true;
			
		GameManScript.Instance.NextLevel(false);
	}
}
