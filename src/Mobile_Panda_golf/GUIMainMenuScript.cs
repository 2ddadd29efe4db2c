/*
 * Main menu screen. Start starts the music, wires the six buttons and tries to connect Gpg.Game;
 * each connection then posts achievements and leaderboard scores. The leaderboard and achievement
 * buttons fall back to SignIn when not connected, or when the show call throws. The social buttons
 * open their configured URL and grant the Social achievement.
 */
using UnityEngine;

public class GUIMainMenuScript : BaseGuiScript {
    public UIButton m_OpenAllBtn;
    public UIButton m_SettingsBtn;
    public UIButton m_GameCenterAchBtn;
    public UIButton m_GameCenterScoresBtn;
    public UIButton m_FacebookBtn;
    public UIButton m_TwitterBtn;

    public string m_FacebookURL;
    public string m_TwitterURL;

	void Awake () {
	    
	}

    public override void Show()
    {
        base.Show();

        GameManScript.Instance.InitGameCenter();
    }

    private void Start()
    {
        StartMusic();

        // Wired in Start rather than Show, so each delegate is added once for the lifetime of this
        // object.
        m_OpenAllBtn.AddValueChangedDelegate(OpenAllClick);
        m_SettingsBtn.AddValueChangedDelegate(SettingsClick);
        m_GameCenterAchBtn.AddValueChangedDelegate(GameCenterAchClick);
        m_GameCenterScoresBtn.AddValueChangedDelegate(GameCenterScoresClick);
        m_FacebookBtn.AddValueChangedDelegate(FacebookClick);
        m_TwitterBtn.AddValueChangedDelegate(TwitterClick);

        if (!Gpg.Game.IsConnected)
        {
            // If Connect throws, sign-in is tried instead.
            try
            {
                Gpg.Game.Connect();
            }
            catch
            {
                Gpg.Game.SignIn();
            }
        }

        // Subscribed after the connect attempt; every OnConnected event posts achievements and
        // scores.
        Gpg.Game.OnConnected += () =>
            {
                AchieveManScript.Instance.PostAchievesToGooglePlay();
                GameManScript.Instance.PostScoresToLeaderBoard();
            };
    }

    private void FacebookClick(IUIObject obj)
    {
        Application.OpenURL(m_FacebookURL);
        AchieveManScript.Instance.SetAchive(AchieveManScript.EAchieve.Social);
    }

    private void TwitterClick(IUIObject obj)
    {
        Application.OpenURL(m_TwitterURL);
        // Both social buttons grant the same Social achievement.
        AchieveManScript.Instance.SetAchive(AchieveManScript.EAchieve.Social);
    }

    private void PlayClick()
    {
        GameManScript.Instance.TemproraryLockInputUI();
        MenuManScript.Instance.Goto(MenuManScript.State.ThemeSelect);
    }

    private void GameCenterScoresClick(IUIObject obj)
    {
        // GameManScript's leaderboard call runs first, whether or not Gpg.Game is connected.
        GameManScript.Instance.ShowLeaderBoard();
        if (!Gpg.Game.IsConnected)
        {
            Gpg.Game.SignIn();
        }
        else
        {
            try
            {
                Gpg.Game.ShowLeaderboards();
            }
            catch
            {
                Gpg.Game.SignIn();
            }
        }
    }
    private void GameCenterAchClick(IUIObject obj)
    {
        if (!Gpg.Game.IsConnected)
        {
            Gpg.Game.SignIn();
        }
        else
        {
            try
            {
                Gpg.Game.ShowAchievements();
            }
            catch
            {
                Gpg.Game.SignIn();
            }
        }
    }

    
    private void OpenAllClick(IUIObject obj)
    {
        ProfileManScript.GetInstance().Tmp_DevMode();
    }

    private void SettingsClick(IUIObject obj)
    {
        // Input is locked briefly before switching menus, as in the other navigation handlers.
        GameManScript.Instance.TemproraryLockInputUI();
        MenuManScript.Instance.Goto(MenuManScript.State.Settings);
    }
}
