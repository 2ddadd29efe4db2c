/*
 * Runs the level-complete screen. Show fills in the level number, previous best, back-object
 * trophy and record labels, wires the three buttons and resets the animation state; Hide removes
 * the same delegates and destroys the icon and stars created since. After Show, Update waits
 * m_WaitTime seconds, then StartIncScore counts the shown score up from zero to the level score
 * over m_ScoreTime seconds, and FinishIncScore ends the count and notifies achievements. Stars
 * appear one at a time: AddStar spawns a star and keeps its Animation, and Update calls AddStar
 * again whenever that animation stops playing. The shared blocked flag lets only the first button
 * press after each Show act.
 */
using UnityEngine;

public class GUILevelCompleteMenuScript : BaseGuiScript {
    public UIButton m_LevelSelectBtn;
    public UIButton m_RestartBtn;
    public UIButton m_NextLevelBtn;

    public float m_WaitTime = 1f;

    public GameObject[] m_StarLocators;
    public GameObject m_EmptyStarPrefab;
    public GameObject m_SolidStarPrefab;

    public SpriteText m_ScoreImproveValue;
    public SpriteText m_ScoreImproveText;
    public SpriteText m_ScoreValue;
    public SpriteText m_ScoreText;

    public SpriteText m_BestScoreValue;
    public SpriteText m_LevelValue;
    public GameObject m_NewRecord;
    public SpriteText m_NewThemeOpened;

    public GameObject m_BackObjectPlacement;
    public GameObject m_BackObjectUnknow;

    /// <summary>
    /// Counts down from m_NewRecordSoundTimeOffset after Show; the new-record sound plays once when
    /// it reaches zero.
    /// </summary>
    private float m_NewRecordSoundTimer = 0;
    public float m_NewRecordSoundTimeOffset = 2;
    /// <summary>
    /// Counts down from the sum of both offsets, so the best-score label switches to the new record
    /// m_NewRecordScoreTimeOffset seconds after the sound.
    /// </summary>
    private float m_NewRecordScoreTimer = 0;
    public float m_NewRecordScoreTimeOffset = 0.2f;

    public float m_ScoreTime;

    public AudioSourceHelperScript[] m_StarsSounds;
    public AudioSourceHelperScript[] m_AvatarSounds;
    public AudioSourceHelperScript m_ShowingSound;
    public AudioSourceHelperScript m_RewindSound;
    public AudioSourceHelperScript m_FinishSound;
    public AudioSourceHelperScript m_NewRecordSound;

    public Camera RenderCamera;

    /// <summary>
    /// Seconds spent in the current state, used first as the start delay and then as the count-up
    /// clock.
    /// </summary>
    private float m_fNowTime;
    private int m_iTargetScore;
    private SuperSprite m_SpriteScript;
    private GameObject m_BackObjectIcon;

    private enum ScoreAnimationState
    {
        eNotStarted,
        eShowing,
        eFinished
    }

    public GameObject m_AnimatedBox;
    public PackedSprite AvatarPlate;

    private ScoreAnimationState m_State;

    /// <summary>
    /// Animation of the most recently spawned star; Update spawns the next star once this stops
    /// playing.
    /// </summary>
    private Animation currentAnimation;
    /// <summary>
    /// Текущий уровень звездочек в анимации
    /// </summary>
    private int currentStar;
    /// <summary>
    /// Star objects by slot index, kept so Hide can destroy them.
    /// </summary>
    private GameObject[] m_Stars = new GameObject[3];
    /// <summary>
    /// Set by the first button press after Show; later presses return at once, so only one
    /// navigation happens per showing.
    /// </summary>
    private bool blocked;

    private void Awake()
    {
    }

    private void AddStar()
    {
        // Show sets currentStar to -1, so the first call fills slot 0. After slot 2, the next call
        // sets 3 and returns, and so does every later call from Update, because currentAnimation
        // still holds the last, already finished animation.
        currentStar++;
        if (currentStar >= 3)
        {
            currentStar = 3;
            return;
        }

        int totalStars = GameManScript.Instance.LevelStars;

        GameObject star;
        // Slot i is solid when i is below the earned star count; with 2 stars earned the slots
        // come out solid, solid, empty.
        if (totalStars > currentStar)
        {
            star = Instantiate(m_SolidStarPrefab, RenderCamera.transform.position, RenderCamera.transform.rotation) as GameObject;
        }
        else
        {
            star = Instantiate(m_EmptyStarPrefab, RenderCamera.transform.position, RenderCamera.transform.rotation) as GameObject;
        }

        
        // The star is parented to the animated box first, then given its locator's local rotation
        // and position.
        star.transform.parent = m_AnimatedBox.transform;
        m_Stars[currentStar] = star;
        star.transform.localRotation = m_StarLocators[currentStar].transform.localRotation;
        star.SetActive(true);
        star.transform.localPosition = m_StarLocators[currentStar].transform.localPosition;
        var anim = star.GetComponent<Animation>();
        // If the prefab has no Animation, currentAnimation keeps its old value; if that was null,
        // no further stars spawn.
        if (anim != null)
        {
            currentAnimation = anim;
            anim.Play();
        }

        // A solid star in slot i plays sound i + 1 and an empty star plays sound 0; with 2 stars
        // earned the slots play sounds 1, 2, 0.
        int soundIndex = totalStars > currentStar ? currentStar + 1 : 0;
        if (soundIndex < m_StarsSounds.Length && m_StarsSounds[soundIndex] != null)
        {
            m_StarsSounds[soundIndex].Play();
        }
    }

    public override void Hide()
    {
        // These match the delegates added in Show, so each Show/Hide pair leaves no extra
        // registrations behind.
        m_LevelSelectBtn.RemoveValueChangedDelegate(LevelSelectClick);
        m_RestartBtn.RemoveValueChangedDelegate(RestartClick);
        m_NextLevelBtn.RemoveValueChangedDelegate(NextLevelClick);

        if(m_BackObjectIcon != null)
        {
            Destroy(m_BackObjectIcon);
        }

        foreach (GameObject star in m_Stars)
        {
            if (star != null)
            {
                Destroy(star);
            }
        }
    }

    public override void Show()
    {
        base.Show();
        blocked = false;
        
        AvatarScript.GetInstance().Hide();

        LevelScript level = LevelScript.Instance;
        if (level.LevelHasBackObject)
        {
            // Types_Max marks that no back object was hit: then only the unknown placeholder icon
            // is shown. Otherwise the trophy is stored for the current theme and the hit object's
            // icon is shown.
            if (level.BackObjectHitType != BackObjectsListScript.Types.Types_Max)
            {
                int theme = GameManScript.Instance.CurrentTheme;
                ProfileManScript.GetInstance().SetTrophy(theme, level.BackObjectHitType, true);
                m_BackObjectIcon = Instantiate(level.BackObjectHitIconPrefab) as GameObject;
                AchieveManScript.Instance.OnHitBackObjectLevelEnd();
            }
            else
            {
                m_BackObjectIcon = Instantiate(m_BackObjectUnknow) as GameObject;
            }
            m_BackObjectIcon.transform.parent = m_BackObjectPlacement.transform;
            m_BackObjectIcon.transform.localPosition = Vector3.zero;
            m_BackObjectIcon.transform.localRotation = Quaternion.identity;
            // The icon prefab must carry an IUseCamera component; it receives the same
            // RenderCamera the stars are spawned from.
            IUseCamera useCamera = m_BackObjectIcon.GetComponent(typeof(IUseCamera)) as IUseCamera;
            useCamera.RenderCamera = RenderCamera;
        }

        // The locators only supply slot positions and rotations to AddStar, so they are hidden.
        m_StarLocators[0].SetActive(false);
        m_StarLocators[1].SetActive(false);
        m_StarLocators[2].SetActive(false);
        // -1 makes the first AddStar call land on slot 0.
        currentStar = -1;
        currentAnimation = null;
        
        m_LevelSelectBtn.AddValueChangedDelegate(LevelSelectClick);
        m_RestartBtn.AddValueChangedDelegate(RestartClick);
        m_NextLevelBtn.AddValueChangedDelegate(NextLevelClick);

        // With the default offsets the sound fires at 2 s and the best score updates at 2.2 s.
        m_NewRecordSoundTimer = m_NewRecordSoundTimeOffset;
        m_NewRecordScoreTimer = m_NewRecordScoreTimeOffset + m_NewRecordSoundTimeOffset;

        // On a new record the improve label pair is shown instead of the plain score pair.
        if (m_NewRecord != null)
        {
            m_NewRecord.SetActive(GameManScript.Instance.NewRecord);
            m_ScoreText.gameObject.SetActive(!GameManScript.Instance.NewRecord);
            m_ScoreValue.gameObject.SetActive(!GameManScript.Instance.NewRecord);
            m_ScoreImproveText.gameObject.SetActive(GameManScript.Instance.NewRecord);
            m_ScoreImproveValue.gameObject.SetActive(GameManScript.Instance.NewRecord);
        }

        // Only the counter that is visible is reset to zero before the count starts.
        if (GameManScript.Instance.NewRecord)
        {
            m_ScoreImproveValue.Text = "0";
        }
        else
        {
            m_ScoreValue.Text = "0";
        }
        m_LevelValue.Text = GameManScript.Instance.CurrentLevelLinear.ToString();

        // The old record is shown first; Update replaces it with the current record when the score
        // timer runs out.
        int oldLevelRecord = GameManScript.Instance.GetOldLevelRecord();
        m_BestScoreValue.Text = oldLevelRecord.ToString();
        m_NewThemeOpened.gameObject.SetActive(false);
        
        m_State = ScoreAnimationState.eNotStarted;
        m_fNowTime = 0f;
        
        // Started and paused at once, so the plate holds a still picture selected by the current
        // theme.
        AvatarPlate.PlayAnim(0,GameManScript.Instance.CurrentTheme);
        AvatarPlate.PauseAnim();
        if(m_ShowingSound)
        {
            m_ShowingSound.Play();
        }
    }

    private void StartIncScore()
    {
        // The clock restarts, so the count begins at zero after the wait.
        m_fNowTime = 0f;
        m_State = ScoreAnimationState.eShowing;
        m_iTargetScore = GameManScript.Instance.LevelScore;
        // The first star spawns together with the start of the count; Update spawns the rest.
        AddStar();
        if(m_RewindSound)
        {
            m_RewindSound.Play();
        }

        int stars = GameManScript.Instance.LevelStars;
        
        // The avatar animation index and the avatar sound index are both the earned star count.
        m_SpriteScript = GetComponentInChildren(typeof(SuperSprite)) as SuperSprite;
        if (stars < m_AvatarSounds.Length && m_AvatarSounds[stars] != null)
        {
            m_AvatarSounds[stars].Play();
        }
        m_SpriteScript.PlayAnim(stars);
    }

    private void FinishIncScore()
    {
        m_State = ScoreAnimationState.eFinished;
        if (m_RewindSound)
        {
            m_RewindSound.Stop();
        }
        if (m_FinishSound)
        {
            m_FinishSound.Play();
        }
        // Achievement hooks run once, when the count finishes.
        if (GameManScript.Instance.RecordUpdated)
        {
            AchieveManScript.Instance.OnUpdateScoreRecord();
        }
        AchieveManScript.Instance.OnPostLevelEnd();
    }

    private void Update()
    {
        // Moves the star sequence on to the next slot once the current star's animation ends.
        if (currentAnimation != null && !currentAnimation.isPlaying)
        {
            AddStar();
        }

        // Both timers tick only on a new record. Each fires once: after it drops to zero or below,
        // the > 0 test fails on later frames.
        if (m_NewRecordSoundTimer > 0d && GameManScript.Instance.NewRecord)
        {
            m_NewRecordSoundTimer -= Time.deltaTime;
            if(m_NewRecordSoundTimer <= 0d)
            {
                this.m_NewRecordSound.Play();
            }
        }

        if (m_NewRecordScoreTimer > 0d && GameManScript.Instance.NewRecord)
        {
            m_NewRecordScoreTimer -= Time.deltaTime;
            if (m_NewRecordScoreTimer <= 0d)
            {
                int levelRecord = ProfileManScript.GetInstance().GetCurrentLevelRecord();
                m_BestScoreValue.Text = levelRecord.ToString();
            }
        }

        if ( m_State == ScoreAnimationState.eNotStarted)
        {
            m_fNowTime += Time.deltaTime;
            if (m_fNowTime > m_WaitTime)
            {
                StartIncScore();
            }
        }
        else if (m_State == ScoreAnimationState.eShowing)
        {
            m_fNowTime += Time.deltaTime;
            // The score grows linearly with time and is truncated; with m_ScoreTime 2 and target
            // 1000, at 0.5 s it shows 250.
            int score = (int)((m_fNowTime / m_ScoreTime) * m_iTargetScore);
            // The value is clamped to the target and the state becomes eFinished, so later frames
            // skip this branch. A target of 0 finishes on the first frame.
            if (score >= m_iTargetScore )
            {
                score = m_iTargetScore;
                FinishIncScore();
            }
            if (GameManScript.Instance.NewRecord)
            {
                m_ScoreImproveValue.Text = score.ToString();
            }
            else
            {
                m_ScoreValue.Text = score.ToString();
            }

            // -1 means no theme was opened; otherwise the notice is shown.
            if (GameManScript.Instance.NewThemeOpened != -1)
            {
                m_NewThemeOpened.gameObject.SetActive(true);
            }
        }
    }

    private void LevelSelectClick(IUIObject obj)
    {
        if (blocked)
        {
            return;
        }

        blocked = true;
        GameManScript.Instance.audio.Stop();
        GameManScript.Instance.LevelSelect(AnalyticsManScript.LevelResult.EndLevelSelect);
        // In a trophy level this button moves on with NextLevel instead of opening the
        // level-select menu.
        if(GameManScript.Instance.InTrophyLevel())
        {
            GameManScript.Instance.NextLevel(false);
        }
        else
        {
            GameManScript.Instance.TemproraryLockInputUI();
            MenuManScript.Instance.Goto(MenuManScript.State.LevelSelect);
        }
    }
    private void RestartClick(IUIObject obj)
    {
        if(blocked)
        {
            return;
        }

        blocked = true;
        GameManScript.Instance.audio.Stop();
        GameManScript.Instance.RestartLevel(AnalyticsManScript.LevelResult.EndRestart);
    }
    private void NextLevelClick(IUIObject obj)
    {
        if (blocked)
        {
            return;
        }

        blocked = true;
        GameManScript.Instance.audio.Stop();
        GameManScript.Instance.NextLevel(false);
    }
}
