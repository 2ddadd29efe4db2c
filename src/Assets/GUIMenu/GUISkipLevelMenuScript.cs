/*
 * Drives a menu that offers restart, level select, or marking the current level complete and
 * moving to the next one. Show resets a click guard, holds the avatar plate still on the current
 * theme, hides the shared avatar and plays the optional sound and avatar animation. Each button
 * handler first sets the guard, so only one action runs per Show, whichever button is pressed
 * first.
 */
using UnityEngine;
using Soomla.Levelup;

public class GUISkipLevelMenuScript : BaseGuiScript
{
    public GameObject m_WithNextBtnPanel;

    public UIButton m_Next_RestartBtn;
    public UIButton m_Next_LevelSelectBtn;
    public UIButton m_Next_NextBtn;

    public SpriteText m_LevelValue;

    public PackedSprite AvatarPlate;

    public AudioSourceHelperScript m_ShowingSound;

    public SuperSprite m_AvatarSprite;
    public AudioSourceHelperScript m_AvatarSound;
    
    /// <summary>
    /// Set by the first handled click and cleared only in Show, so repeated click events after that
    /// are ignored.
    /// </summary>
    private bool blocked;

    void Awake()
    {
        
	
	}
	
    public override void Show()
    {
        base.Show();

        blocked = false;
        // Plays animation 0 positioned by the current theme value, then pauses it so the plate
        // stays still instead of animating.
        AvatarPlate.PlayAnim(0, GameManScript.Instance.CurrentTheme);
        
        AvatarPlate.PauseAnim();

        AvatarScript.GetInstance().Hide();
        
        

        if (null != m_ShowingSound)
        {
            m_ShowingSound.Play();
        }


        if (null != m_AvatarSprite)
        {
            m_AvatarSprite.PlayAnim(0);

            if (null != m_AvatarSound)
            {
                m_AvatarSound.Play();
            }
        }
    }

	/// <summary>
	/// Start runs once, so the level number is written only on the first activation; later Shows do
	/// not refresh it.
	/// </summary>
	void Start () {
        
        m_Next_NextBtn.AddValueChangedDelegate(NextClick);
        m_Next_LevelSelectBtn.AddValueChangedDelegate(LevelSelectClick);
        m_Next_RestartBtn.AddValueChangedDelegate(RestartClick);

        m_LevelValue.Text = GameManScript.Instance.CurrentLevelLinear.ToString();
	}

    void LevelSelectClick(IUIObject obj)
    {
        if (blocked) return; // NOTE: Someone calls click twice
        blocked = true;

        GameManScript.Instance.TemproraryLockInputUI();
        GameManScript.Instance.LevelSelect(AnalyticsManScript.LevelResult.EndLevelSelect);
        MenuManScript.Instance.Goto(MenuManScript.State.LevelSelect);
    }

    void RestartClick(IUIObject obj)
    {
        if (blocked) return; // NOTE: Someone calls click twice
        blocked = true;

        GameManScript.Instance.RestartLevel(AnalyticsManScript.LevelResult.EndRestart);
    }

    void NextClick(IUIObject obj)
    {
        if (blocked) return; // NOTE: Someone calls click twice
        blocked = true;
        int lastLevel;
        bool lastIsBonus;
        // The current level is stored as Complete with 0 before advancing; the two out values are
        // not used here.
        ProfileManScript.GetInstance().UpdateLevelResult(GameManScript.Instance.CurrentTheme, GameManScript.Instance.CurrentLevel, ProfileManScript.LevelStatus.Complete, 0, out lastLevel, out lastIsBonus);
        GameManScript.Instance.NextLevel(true);
    }
}
