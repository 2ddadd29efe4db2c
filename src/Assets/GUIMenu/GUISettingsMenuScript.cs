/*
 * Drives the settings screen, where only one sub-panel is shown at a time: every handler first
 * hides all panels in m_AllPanels, then turns on the main panel, the reset confirmation panel, or
 * the restore-progress panel. Start wires the buttons to handlers. Sound toggles and reset write
 * to both the profile store and the live sound manager. Restoring purchases is asynchronous: the
 * progress panel stays up until the in-app manager calls OnRestoreAllResult.
 */
using UnityEngine;
using Soomla.Levelup;

public class GUISettingsMenuScript : BaseGuiScript
{
    public GUIStateButton m_SfxStateButton;
    public GUIStateButton m_MusicStateButton;

    public UIButton m_CreditsBtn;
    public UIButton m_ResetGameBtn;
    public UIButton m_BackBtn;
    public UIButton m_RestoreAllBtn;
    public UIButton m_LanguageBtn;

    public GameObject m_MainPanel;
    public GameObject m_SurePanel;
    public GameObject m_RestoreSuccessPanel; 

    public GameObject[] m_AllPanels;
    public UIButton m_Yes;
    public UIButton m_No;

    public SpriteText m_RestoringText;
    public SpriteText m_RestoringCompleteText;
    public SpriteText m_RestoringFailedText;
    public UIButton m_Ok;

 	// Use this for initialization
	void Start () {
        
        m_BackBtn.AddValueChangedDelegate(BackClick);
        m_ResetGameBtn.AddValueChangedDelegate(ResetClick);
        m_CreditsBtn.AddValueChangedDelegate(CreditsClick);
        m_RestoreAllBtn.AddValueChangedDelegate(RestoreAllClick);
        m_SfxStateButton.StateChanged = SfxClick;
        m_MusicStateButton.StateChanged = MusicClick;
        m_Yes.AddValueChangedDelegate(YesClick);
        m_No.AddValueChangedDelegate(NoClick);
        m_Ok.AddValueChangedDelegate(OkClick);

        m_LanguageBtn.AddValueChangedDelegate(LanguageClick);
	}
	
	// Update is called once per frame
	void Update () {
        // The Android back key takes the same path as the on-screen Back button; BackClick ignores
        // its sender, so a fresh UIButton is only a placeholder.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            BackClick(new UIButton());
            return;
        }
	}

    void HideAllPanels()
    {
        foreach (GameObject p in m_AllPanels)
        {
            p.SetActive(false);
        }
    }

    void LanguageClick(IUIObject obj)
    {
        AvalonLocalization.instance.SwitchLanguage();
        GameObject.FindGameObjectWithTag("MenuContainer").SendMessage("HideInactive");
    }

    void OkClick(IUIObject obj)
    {
        HideAllPanels();
        m_MainPanel.SetActive(true);
    }

    void YesClick(IUIObject obj)
    {
        // Language, live mute flags and stored volumes are read before ClearPlayerData so the
        // reset wipes player data but keeps these settings; reading them afterwards would return
        // the cleared values.
        string lang = AvalonLocalization.instance.currentLanguage;
        bool musicMuted = SoundManScript.GetInstance().MusicMuted;
        bool sfxMuted = SoundManScript.GetInstance().SfxMuted;
        float musicVolume;
        float sfxVolume;
        bool storedSfxMuted;
        bool storedMusicMuted;
        ProfileManScript.GetInstance().GetSoundVolumes(out musicVolume, out sfxVolume, out storedSfxMuted, out storedMusicMuted);
        ProfileManScript.GetInstance().ClearPlayerData();
        AvalonLocalization.instance.SwitchLanguage(lang);
        GameObject.FindGameObjectWithTag("MenuContainer").SendMessage("HideInactive");
        HideAllPanels();
        m_MainPanel.SetActive(true);
        // The live mute flags read above are written back, not the stored ones, together with the
        // stored volumes. The argument order differs from GetSoundVolumes: mute flags come first,
        // sfx before music.
        ProfileManScript.GetInstance().SetSoundVolumes(sfxMuted, musicMuted, musicVolume, sfxVolume);
        UpdateBtns();
        // Any exception from sign-out is caught and logged, so it cannot interrupt a reset that
        // has already finished.
        try { Gpg.Game.SignOut(); } catch { Debug.Log("Sign out GooglePlay error"); }
    }

    void OnRestoreAllResult(bool ok)
    {
        // OK appears only once the restore reports back. Exactly one of the complete or failed
        // texts is shown, chosen by ok.
        m_Ok.gameObject.SetActive(true);
        m_RestoringText.gameObject.SetActive(false);
        m_RestoringCompleteText.gameObject.SetActive(ok);
        m_RestoringFailedText.gameObject.SetActive(!ok);    
    }

    void RestoreAllClick(IUIObject obj)
    {
        HideAllPanels();
        m_RestoreSuccessPanel.SetActive(true);
        // OK stays hidden while restoring so the panel can't be closed before the result arrives.
        m_Ok.gameObject.SetActive(false);
        m_RestoringText.gameObject.SetActive(true);
        m_RestoringCompleteText.gameObject.SetActive(false);
        m_RestoringFailedText.gameObject.SetActive(false);
        InAppManagerScript.Instance.RestoreAllTransactions(OnRestoreAllResult);
    }

    void NoClick(IUIObject obj)
    {
        HideAllPanels();
        m_MainPanel.SetActive(true);
    }

    void SfxClick(bool value)
    {
        // The toggle's true state means sound on, so value false gives sfxMuted true. Stored
        // values are re-read so that only the sfx flag changes and the saved music flag and
        // volumes are kept.
        bool sfxMuted = !value;
        float musicVolume;
        float sfxVolume;
        bool storedSfxMuted;
        bool storedMusicMuted;
        ProfileManScript.GetInstance().GetSoundVolumes(out musicVolume, out sfxVolume, out storedSfxMuted, out storedMusicMuted);
        ProfileManScript.GetInstance().SetSoundVolumes(sfxMuted, storedMusicMuted, musicVolume, sfxVolume);

        SoundManScript.GetInstance().SfxMuted = sfxMuted;
    }

    void MusicClick(bool value)
    {
        bool musicMuted = !value;
        float musicVolume;
        float sfxVolume;
        bool storedSfxMuted;
        bool storedMusicMuted;
        ProfileManScript.GetInstance().GetSoundVolumes(out musicVolume, out sfxVolume, out storedSfxMuted, out storedMusicMuted);
        // The mirror of SfxClick: the saved sfx flag is kept and only the music flag is replaced.
        ProfileManScript.GetInstance().SetSoundVolumes(storedSfxMuted, musicMuted, musicVolume, sfxVolume);

        SoundManScript.GetInstance().MusicMuted = musicMuted;
    }

    void UpdateBtns()
    {
        // This is the inverse of the click mapping: a muted channel shows its button in the false
        // state.
        m_SfxStateButton.State = !SoundManScript.GetInstance().SfxMuted;
        m_MusicStateButton.State = !SoundManScript.GetInstance().MusicMuted;
    }

    public override void Show()
    {
        // Each time the screen is shown it resets to the main panel and re-syncs the toggles, so a
        // panel left open earlier doesn't reappear.
        base.Show();

        StartMusic();

        HideAllPanels();
        m_MainPanel.SetActive(true);

        UpdateBtns();
    }

    
    void BackClick(IUIObject obj)
    {
        // Input is locked briefly before leaving, which may keep a repeated tap from acting during
        // the transition.
        GameManScript.Instance.TemproraryLockInputUI();
        MenuManScript.Instance.Goto(MenuManScript.State.MainMenu);
    }

    void CreditsClick(IUIObject obj)
    {
        GameManScript.Instance.TemproraryLockInputUI();
        MenuManScript.Instance.Goto(MenuManScript.State.Credits);
    }

    void ResetClick(IUIObject obj)
    {
        HideAllPanels();
        // Reset only opens the confirmation panel. Data is cleared in YesClick, and NoClick
        // returns to the main panel.
        m_SurePanel.SetActive(true);
    }

}
