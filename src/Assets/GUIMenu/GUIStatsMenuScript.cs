/*
 * Builds the player statistics screen. On each Show it creates one scroll-list row per configured
 * StatText, takes the label from the entry's Text and the value from the profile or its Stats
 * record according to the entry's Stat, then scrolls to the top. Hide empties the list, so every
 * Show rebuilds the rows from current data. The Back button leads to theme selection.
 */
using UnityEngine;

public class GUIStatsMenuScript : BaseGuiScript
{
    /// <summary>
    /// One inspector-configured row: which statistic to show and its label; the order of the Stats
    /// array sets the order of the rows.
    /// </summary>
    [System.Serializable]
    public class StatText
    {
        public Stat Stat;
        public string Text;
        [HideInInspector]
        public GameObject Item;
    }

    public UIButton m_BackBtn;

    public UIScrollList m_ScrollList;

    public GUIStatsMenuScript.StatText[] Stats;
    public GameObject StatItemPrefab;

    /// <summary>
    /// Keys chosen by StatText entries; every member has a matching case in Show's switch that
    /// picks its source value.
    /// </summary>
    public enum Stat
    {
        TotalScore,
        TotalStars,
        LevelCompleteStars3,
        ThemeCompleteStars3,
        BonusLevelsOpened,
        ObjectsCollected,

        TimePlayed,
        BallsThrown,
        HitRating,
        Strikes,
        ComboRow6x,
        ComboSeq6x,
        LuckyStrikes,
        LastBallStanding,
        MaxLevelRestarts,
        MaxRestartedLevelIndex,
        BlocksDestroyed,
        
        Cubes,
        Boxes,
        Spheres,
        Pyramids,
        Cylinders,

        SimpleBalls,
        BigBalls,
        HeavyBalls,
        DoubleBalls,
        TrippleBalls,
        GlassBalls,
        ClayBalls,
        AcidBalls,
        TrippleFireBalls,
    }

    void Awake()
    {

    }

    /// <summary>
    /// Empties the list so the next Show starts with no rows instead of appending a second set.
    /// </summary>
    public override void Hide()
    {
        m_ScrollList.ClearList(true);
    }
	
    /// <summary>
    /// Truncates to whole hours, minutes and seconds and pads each to two digits. Example: 3725.9
    /// gives 1 h, 125.9/60 = 2 min, then 5.9 truncated to 5 s, so "01:02:05". Hours above 99 print
    /// with more digits.
    /// </summary>
    string SecondsToTime(float sec)
    {
        int hours = (int)(sec / 3600);
        int mins = (int)((sec - hours * 3600) / 60);
        int s = (int)(sec - hours * 3600 - mins * 60);
        return string.Format("{0:00}:{1:00}:{2:00}", hours, mins, s).ToString();
    }

    public override void Show()
    {
        base.Show();


        // Counters come from the Stats record; totals and star counts come from profile methods.
        ProfileManScript.Stats stats = ProfileManScript.GetInstance().GetStats();
        ProfileManScript profile = ProfileManScript.GetInstance();
        
        int maxRestarts;
        int maxRestartedIndex;
        // Both restart values are fetched once before the loop and reused for any row that needs
        // them.
        profile.GetRestartsInfo(out maxRestarts, out maxRestartedIndex);

        foreach (StatText statText in Stats)
        {
            // The prefab is expected to carry a UIListItemContainer and a GUIStatItem on the same
            // object.
            UIListItemContainer item = (UIListItemContainer)m_ScrollList.CreateItem(StatItemPrefab);
            GUIStatItem gui = item.gameObject.GetComponent(typeof(GUIStatItem)) as GUIStatItem;

            gui.SetText(statText.Text);

            // Starts empty so a row without a computed value stays blank.
            string value = string.Empty;
            switch (statText.Stat)
            {
                case Stat.TotalScore:
                    value = profile.GetTotalScore().ToString();
                    break;

                case Stat.TotalStars:
                    value = profile.GetTotalStarsEarned().ToString();
                    break;

                case Stat.LevelCompleteStars3:
                    value = profile.GetNumLevelsComplete3().ToString();
                    break;

                case Stat.ThemeCompleteStars3:
                    value = profile.GetNumThemesComplete3().ToString();
                    break;

                case Stat.BonusLevelsOpened:
                    value = profile.GetNumBonusLevelsOpened().ToString();
                    break;

                case Stat.ObjectsCollected:
                    value = profile.GetNumObjectsCollected().ToString();
                    break;

                case Stat.TimePlayed:
                    value = SecondsToTime(stats.TimePlayed);
                    break;

                case Stat.BallsThrown:
                    value = stats.BallThrown.ToString();
                    break;

                case Stat.HitRating:
                    // Without any throws the rate would divide by zero, so the row is left blank.
                    if (stats.BallThrown == 0)
                    {
                        value = string.Empty;
                    }
                    else
                    {
                        // Integer percentage of throws that were not bad shots: bad×100 is divided
                        // by throws with truncation, then subtracted from 100. Example: 3 bad of 8
                        // throws gives 300/8 = 37, shown as "63%".
                        value = (100 - (stats.BallBadShots * 100) / stats.BallThrown).ToString() + "%";
                    }
                    break;

                case Stat.Strikes:
                    value = stats.StrikeCount.ToString();
                    break;

                case Stat.ComboRow6x:
                    value = stats.ComboRow6x.ToString();
                    break;

                case Stat.ComboSeq6x:
                    value = stats.ComboSeq6x.ToString();
                    break;

                case Stat.LuckyStrikes:
                    value = stats.LuckyStrikes.ToString();
                    break;

                case Stat.LastBallStanding:
                    value = stats.LastBallStanding.ToString();
                    break;

                case Stat.MaxLevelRestarts:
                    value = maxRestarts.ToString();
                    break;

                case Stat.MaxRestartedLevelIndex:
                    value = maxRestartedIndex.ToString();
                    break;
                case Stat.BlocksDestroyed:
                    value = stats.BlocksDestroyed.ToString();
                    break;
                                    
                case Stat.Cubes:
                    value = stats.Cubes.ToString();
                    break;

                case Stat.Boxes:
                    value = stats.Boxes.ToString();
                    break;

                case Stat.Spheres:
                    value = stats.Spheres.ToString();
                    break;

                case Stat.Pyramids:
                    value = stats.Pyramids.ToString();
                    break;

                case Stat.Cylinders:
                    value = stats.Cylinders.ToString();
                    break;


                case Stat.SimpleBalls:
                    value = stats.SimpleBalls.ToString();
                    break;

                case Stat.BigBalls:
                    value = stats.BigBalls.ToString();
                    break;

                case Stat.HeavyBalls:
                    value = stats.HeavyBalls.ToString();
                    break;

                case Stat.DoubleBalls:
                    value = stats.DoubleBalls.ToString();
                    break;

                case Stat.TrippleBalls:
                    value = stats.TrippleBalls.ToString();
                    break;

                case Stat.GlassBalls:
                    value = stats.GlassBalls.ToString();
                    break;

                case Stat.ClayBalls:
                    value = stats.ClayBalls.ToString();
                    break;

                case Stat.AcidBalls:
                    value = stats.AcidBalls.ToString();
                    break;

                case Stat.TrippleFireBalls:
                    value = stats.TrippleFireBalls.ToString();
                    break;

            }
            gui.SetValue(value);
        }
        
        // Jumps to the first row with zero scroll time after the rows are rebuilt.
        m_ScrollList.ScrollToItem(0, 0f);
    }
    
    void Start()
    {
        // Back is wired once in Start, while rows are built on every Show.
        m_BackBtn.AddValueChangedDelegate(BackClick);
	}

    void BackClick(IUIObject obj)
    {
        MenuManScript.Instance.Goto(MenuManScript.State.ThemeSelect);
    }

	// Update is called once per frame
	void Update () {
	
	}
}
