/*
 * Keeps every player profile's progress, settings and counters in an in-memory array of
 * ProfileData and mirrors them into PlayerPrefs under keys that begin with "Profile" plus the
 * profile's id. Awake calls LoadProfileData, which rebuilds the whole array from PlayerPrefs and
 * sizes themes, levels and trophy levels from GameManScript's configuration. Most public members
 * act on the entry chosen by m_iCurrentIndex, and their setters write both the struct field and
 * the matching key. Some counters live only in PlayerPrefs and have no field. Level results raise
 * a level's status, and star counts summed from those statuses decide when further themes open.
 */
using System;

using UnityEngine;

/// <summary>
/// A single persistent component reached through the "ProfileMan" tag. It depends on
/// GameManScript.Instance being available whenever profiles are loaded, because theme, level and
/// trophy counts come from there.
/// </summary>
public class ProfileManScript:MonoBehaviour {
    /// <summary>
    /// This is a slot in m_ProfilesData, not a profile id. The stored copy is
    /// "CurrentProfileIndex". Assigning the field directly skips that write and the LoadStats call
    /// that SetCurrentProfile makes.
    /// </summary>
    public int m_iCurrentIndex;
    /// <summary>
    /// Rebuilt from scratch by every LoadProfileData call. Its length is the stored "NumProfiles",
    /// and slot n takes its id from "ProfileId&lt;n&gt;".
    /// </summary>
    private ProfileData[] m_ProfilesData;

    /// <summary>
    /// When the stored "ProfileVersion" is lower than this value, LoadProfileData wipes PlayerPrefs
    /// and starts over with a single Default profile.
    /// </summary>
    private int m_ProfileVersion = 8;
    public enum ThemeStatus { Closed, Opened }
    /// <summary>
    /// Code relies on this order. It compares statuses with &gt; and &gt;=, and gets stars as
    /// Status minus Complete. For example, CompleteStar2 - Complete = 2, Complete gives 0, and
    /// Opened gives -1, which callers clamp or filter out.
    /// </summary>
    public enum LevelStatus { Closed, Opened, Complete, CompleteStar1, CompleteStar2, CompleteStar3 }

    /// <summary>
    /// This is a class, not a struct, so the Stats reference stored in a ProfileData entry is
    /// shared. Changes made through GetStats stay in the profile array without being written back
    /// into it.
    /// </summary>
    public class Stats
    {
        public float TimePlayed;
        public int BallThrown;
        public int BallBadShots;
        public int StrikeCount;

        public int ComboRow6x;
        public int ComboSeq6x;
        public int LuckyStrikes;
        public int LastBallStanding;
        public int BlocksDestroyed;

        public int Cubes;
        public int Boxes;
        public int Spheres;
        public int Pyramids;
        public int Cylinders;

        public int SimpleBalls;
        public int BigBalls;
        public int HeavyBalls;
        public int DoubleBalls;
        public int TrippleBalls;

        public int GlassBalls;
        public int ClayBalls;
        public int AcidBalls;
        public int TrippleFireBalls;
    }

    /// <summary>
    /// A value type. Getters such as GetLevelInfo and GetTrophyLevel return copies, so changing the
    /// returned value does not change the profile. LinearIndex is a 1-based level number counted
    /// across all themes.
    /// </summary>
    public struct LevelInfo
    {
        public LevelStatus Status;
        public int Score;
        public int LinearIndex;

        public int RestartsCount;
        public bool TutorialShown;

    }
    /// <summary>
    /// LevelsInfo is an array reference, so copying a ThemeData still shares its level entries.
    /// </summary>
    public struct ThemeData
    {
        public ThemeStatus Status;
        public LevelInfo[] LevelsInfo;
        public int LastLevel;
    }

    /// <summary>
    /// A value type held in m_ProfilesData. Updates go through m_ProfilesData[index].Field, because
    /// a local copy of the struct would drop them. id is the stable part of every key, while the
    /// array position can differ from it.
    /// </summary>
    public struct ProfileData
    {
        public int id;
        public string Name;
        public int HighScore;
        public int Score;

        public float MusicVolume;
        public float SfxVolume;
        public bool SfxMuted;
        public bool MusicMuted;

        public ThemeData[] Themes;
        public bool[] TrophyObjects;
        public LevelInfo[] TrophyLevels;

        public int CurrentTheme;
        public int LastLevel;
        public int LastTheme;

        public int NewThemeShowingIndex;

        public int[] TutorialHintIds;
        public int NumTutorialHints;

        public Stats Statistic;
    }

    /// <summary>
    /// Marks every theme, level and trophy object of the current profile as open or collected, and
    /// every trophy level as Complete, in memory and in PlayerPrefs. It also writes the full
    /// "_Themes" and "_Levels" counts, so a later LoadProfileData reads every entry back. Stored
    /// level statuses become Opened (1) whatever they were before. Scores are not touched.
    /// </summary>
    public void Tmp_DevMode()
    {
        //open all levels and check objects
        int prof = GetCurrentProfile();
        string Profile = "Profile" + m_ProfilesData[prof].id.ToString();
        PlayerPrefs.SetInt(Profile+"_Themes", (m_ProfilesData[prof].Themes).Length);
        for (int Index = 0; Index < (m_ProfilesData[prof].Themes).Length; Index++)
        {
            string key = Profile + "_Theme" + Index.ToString();
            m_ProfilesData[prof].Themes[Index].Status = ThemeStatus.Opened;
            PlayerPrefs.SetInt(key + "_Status", 1);

            PlayerPrefs.SetInt(key + "_Levels", (m_ProfilesData[prof].Themes[Index].LevelsInfo).Length);
            for (int i = 0; i < (m_ProfilesData[prof].Themes[Index].LevelsInfo).Length; i++)
            {
                m_ProfilesData[prof].Themes[Index].LevelsInfo[i].Status = LevelStatus.Opened;
                PlayerPrefs.SetInt(key + "_Level"+i.ToString()+"_Status",1);
            }
        }
        //now trophies
        string pnTrpohy = Profile + "_Trophy";
        // Types_Max is also the length LoadProfileData gives TrophyObjects, so the bounds agree.
        for (int i = 0; i < (int)BackObjectsListScript.Types.Types_Max; i++)
        {
            m_ProfilesData[prof].TrophyObjects[i] = true;
            PlayerPrefs.SetInt(pnTrpohy + i.ToString(), 1);
        }
        // The trophy level count comes from the game configuration, the same source
        // LoadProfileData uses to size TrophyLevels.
        for (int ii = 0; ii < GameManScript.Instance.m_TrophyLevels.Length; ii++)
        {
            string pn = Profile + "_Trophy_Level" + ii.ToString();
            PlayerPrefs.SetInt(pn + "_Status", (int)LevelStatus.Complete);
            m_ProfilesData[prof].TrophyLevels[ii].Status = LevelStatus.Complete;
        }

    }

    /// <summary>
    /// This counter and the three that follow exist only in PlayerPrefs, per profile id, and read
    /// as 0 when never written.
    /// </summary>
    public int GetNumStartedLevels()
    {
        int prof = GetCurrentProfile();
        string Profile = "Profile" + m_ProfilesData[prof].id.ToString();
        return PlayerPrefs.GetInt(Profile + "_NumStartedLevels", 0);
    }

    public int GetNumCompletedLevels()
    {
        int prof = GetCurrentProfile();
        string Profile = "Profile" + m_ProfilesData[prof].id.ToString();
        return PlayerPrefs.GetInt(Profile + "_NumCompletedLevels", 0);
    }

    public int GetNumFailedLevels()
    {
        int prof = GetCurrentProfile();
        string Profile = "Profile" + m_ProfilesData[prof].id.ToString();
        return PlayerPrefs.GetInt(Profile + "_NumFailedLevels",0);
    }

    public int GetNumRestartedLevels()
    {
        int prof = GetCurrentProfile();
        string Profile = "Profile" + m_ProfilesData[prof].id.ToString();
        return PlayerPrefs.GetInt(Profile + "_NumRestartedLevels",0);
    }

    /// <summary>
    /// A read-then-write increment on the PlayerPrefs value. Nothing is cached in ProfileData, so
    /// the Get method sees the new value at once.
    /// </summary>
    public void IncNumStartedLevels()
    {
        int prof = GetCurrentProfile();
        string Profile = "Profile" + m_ProfilesData[prof].id.ToString();
        int num = PlayerPrefs.GetInt(Profile + "_NumStartedLevels", 0);
        PlayerPrefs.SetInt(Profile + "_NumStartedLevels", num+1);
    }

    public void IncNumCompletedLevels()
    {
        int prof = GetCurrentProfile();
        string Profile = "Profile" + m_ProfilesData[prof].id.ToString();
        int num = PlayerPrefs.GetInt(Profile + "_NumCompletedLevels", 0);
        PlayerPrefs.SetInt(Profile + "_NumCompletedLevels", num + 1);
    }

    public void IncNumFailedLevels()
    {
        int prof = GetCurrentProfile();
        string Profile = "Profile" + m_ProfilesData[prof].id.ToString();
        int num = PlayerPrefs.GetInt(Profile + "_NumFailedLevels", 0);
        PlayerPrefs.SetInt(Profile + "_NumFailedLevels", num + 1);
    }
    
    public void IncNumRestartedLevels()
    {
        int prof = GetCurrentProfile();
        string Profile = "Profile" + m_ProfilesData[prof].id.ToString();
        int num = PlayerPrefs.GetInt(Profile + "_NumRestartedLevels",0);
        PlayerPrefs.SetInt(Profile + "_NumRestartedLevels", num + 1);
    }

    /// <summary>
    /// Adds one level's throws to the lifetime totals. The parameters (with "Throwns") are the
    /// amounts to add, and the locals (with "Throws") are the stored totals. For example, stored 10
    /// and 5 plus a call with (3, 2) stores 13 and 7.
    /// </summary>
    public void SaveLevelAccuracy(int numSuccessThrowns, int numFailThrowns)
    {
        int prof = GetCurrentProfile();
        string Profile = "Profile" + m_ProfilesData[prof].id.ToString();
        int numSuccessThrows = PlayerPrefs.GetInt(Profile + "_NumSuccessThrowns",0);
        int numFailThrows = PlayerPrefs.GetInt(Profile + "_NumFailThrowns", 0);

        PlayerPrefs.SetInt(Profile + "_NumSuccessThrowns", numSuccessThrowns+numSuccessThrows);
        PlayerPrefs.SetInt(Profile + "_NumFailThrowns", numFailThrowns+numFailThrows);
    }

    /// <summary>
    /// Integer percentage that truncates. With 13 successes and 7 fails: 1300 / 20 = 65. numBalls
    /// returns the total of 20.
    /// </summary>
    public void GetOverallAccuracyInPercent(out int accuracy, out int numBalls)
    {
        int prof = GetCurrentProfile();
        string Profile = "Profile" + m_ProfilesData[prof].id.ToString();
        int numSuccessThrowns = PlayerPrefs.GetInt(Profile + "_NumSuccessThrowns", 0);
        int numFailThrowns = PlayerPrefs.GetInt(Profile + "_NumFailThrowns", 0);

        // With no throws recorded, accuracy is reported as 0, which also keeps the division below
        // from dividing by zero.
        if (numSuccessThrowns + numFailThrowns == 0)
            accuracy = 0;
        else
            accuracy = (100*numSuccessThrowns) / (numSuccessThrowns + numFailThrowns);
        numBalls = numFailThrowns+numSuccessThrowns;
    }

    /// <summary>
    /// Resets all saved progress to a single Default profile. PlayerPrefs.DeleteAll removes every
    /// key, so the in-app manager's data is backed up first and restored right after.
    /// </summary>
    public void ClearPlayerData()
    {
        const bool needToRestore=true;
        var inApp = InAppManagerScript.Instance;
        if (needToRestore)
            inApp.Backup();
        PlayerPrefs.DeleteAll();
        if (needToRestore)
            inApp.Restore();


        // The version must be stored before CreateNewProfile. Its nested LoadProfileData would
        // otherwise read version 0, treat the data as outdated and take the wipe path again.
        PlayerPrefs.SetInt("ProfileVersion", m_ProfileVersion);
        CreateNewProfile("Default");
        // With 0 stars, only themes whose m_StarsToOpen is 0 or that count as purchased are opened
        // for the new profile.
        UpdateForOpeningThemes(0);
        AchieveManScript.Instance.ReloadAchieves();
    }

    public Stats GetStats()
    {
        // Returns the shared Stats object of the current profile. Its fields are filled only after
        // LoadStats has run for that profile.
        return m_ProfilesData[m_iCurrentIndex].Statistic;
    }

    /// <summary>
    /// Fills the current profile's Stats from keys of the form
    /// "Profile&lt;id&gt;_Stats_&lt;field&gt;", with missing keys reading as 0. It runs at the end
    /// of LoadProfileData and in SetCurrentProfile, so the other profiles keep empty Stats objects.
    /// </summary>
    public void LoadStats()
    {
        Stats stats=GetStats();
        string sProfile = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString();
        string sKey = sProfile + "_Stats_";
        stats.TimePlayed = PlayerPrefs.GetFloat(sKey + "TimePlayed", 0);
        stats.BallThrown = PlayerPrefs.GetInt(sKey + "BallThrown",0);
        stats.BallBadShots = PlayerPrefs.GetInt(sKey + "BallBadShots",0);
        stats.StrikeCount = PlayerPrefs.GetInt(sKey + "StrikeCount",0);

        stats.ComboRow6x = PlayerPrefs.GetInt(sKey + "ComboRow6x",0);
        stats.ComboSeq6x = PlayerPrefs.GetInt(sKey + "ComboSeq6x",0);
        stats.LuckyStrikes = PlayerPrefs.GetInt(sKey + "LuckyStrikes",0);
        stats.LastBallStanding = PlayerPrefs.GetInt(sKey + "LastBallStanding",0);
        stats.BlocksDestroyed = PlayerPrefs.GetInt(sKey + "BlocksDestroyed",0);

        stats.Cubes = PlayerPrefs.GetInt(sKey + "Cubes",0);
        stats.Boxes = PlayerPrefs.GetInt(sKey + "Boxes",0);
        stats.Spheres = PlayerPrefs.GetInt(sKey + "Spheres",0);
        stats.Pyramids = PlayerPrefs.GetInt(sKey + "Pyramids",0);
        stats.Cylinders = PlayerPrefs.GetInt(sKey + "Cylinders",0);

        stats.SimpleBalls = PlayerPrefs.GetInt(sKey + "SimpleBalls",0);
        stats.BigBalls = PlayerPrefs.GetInt(sKey + "BigBalls",0);
        stats.HeavyBalls = PlayerPrefs.GetInt(sKey + "HeavyBalls",0);
        stats.DoubleBalls = PlayerPrefs.GetInt(sKey + "DoubleBalls",0);
        stats.TrippleBalls = PlayerPrefs.GetInt(sKey + "TrippleBalls",0);

        stats.GlassBalls = PlayerPrefs.GetInt(sKey + "GlassBalls",0);
        stats.ClayBalls = PlayerPrefs.GetInt(sKey + "ClayBalls",0);
        stats.AcidBalls = PlayerPrefs.GetInt(sKey + "AcidBalls",0);
        stats.TrippleFireBalls = PlayerPrefs.GetInt(sKey + "TrippleFireBalls",0);
    }

    /// <summary>
    /// Writes the Stats fields back under the same key names LoadStats reads. A field added to
    /// Stats needs a matching line in both methods.
    /// </summary>
    public void SaveStats()
    {
        Stats stats = GetStats();
        string sProfile = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString();
        string sKey = sProfile + "_Stats_";

        PlayerPrefs.SetFloat(sKey + "TimePlayed", stats.TimePlayed);
        PlayerPrefs.SetInt(sKey + "BallThrown", stats.BallThrown);
        PlayerPrefs.SetInt(sKey + "BallBadShots", stats.BallBadShots);
        PlayerPrefs.SetInt(sKey + "StrikeCount", stats.StrikeCount);

        PlayerPrefs.SetInt(sKey + "ComboRow6x", stats.ComboRow6x);
        PlayerPrefs.SetInt(sKey + "ComboSeq6x", stats.ComboSeq6x);
        PlayerPrefs.SetInt(sKey + "LuckyStrikes", stats.LuckyStrikes);
        PlayerPrefs.SetInt(sKey + "LastBallStanding", stats.LastBallStanding);
        PlayerPrefs.SetInt(sKey + "BlocksDestroyed", stats.BlocksDestroyed);

        PlayerPrefs.SetInt(sKey + "Cubes", stats.Cubes);
        PlayerPrefs.SetInt(sKey + "Boxes", stats.Boxes);
        PlayerPrefs.SetInt(sKey + "Spheres", stats.Spheres);
        PlayerPrefs.SetInt(sKey + "Pyramids", stats.Pyramids);
        PlayerPrefs.SetInt(sKey + "Cylinders", stats.Cylinders);
        
        PlayerPrefs.SetInt(sKey + "SimpleBalls", stats.SimpleBalls);
        PlayerPrefs.SetInt(sKey + "BigBalls", stats.BigBalls);
        PlayerPrefs.SetInt(sKey + "HeavyBalls", stats.HeavyBalls);
        PlayerPrefs.SetInt(sKey + "DoubleBalls", stats.DoubleBalls);
        PlayerPrefs.SetInt(sKey + "TrippleBalls", stats.TrippleBalls);

        PlayerPrefs.SetInt(sKey + "GlassBalls", stats.GlassBalls);
        PlayerPrefs.SetInt(sKey + "ClayBalls", stats.ClayBalls);
        PlayerPrefs.SetInt(sKey + "AcidBalls", stats.AcidBalls);
        PlayerPrefs.SetInt(sKey + "TrippleFireBalls", stats.TrippleFireBalls);
    }

    /// <summary>
    /// Gives every level of every profile a 1-based number that runs through the themes in order.
    /// For themes of 3 and 4 levels, theme 0 gets 1..3 and theme 1 gets 4..7. This runs after
    /// loading because LoadProfileData numbers only levels in opened themes.
    /// </summary>
    public void UpdateLevelsNumbers()
    {
        for (int prof = 0; prof < m_ProfilesData.Length; prof++)
        {
            int iCurLevel = 1;
            for (int themeIndex = 0; themeIndex < (m_ProfilesData[prof].Themes).Length; themeIndex++)
                for (int levelIndex = 0; levelIndex < m_ProfilesData[prof].Themes[themeIndex].LevelsInfo.Length; levelIndex++)
                {
                    m_ProfilesData[prof].Themes[themeIndex].LevelsInfo[levelIndex].LinearIndex = iCurLevel;
                    iCurLevel++;
                }
        }
    }

    private void LoadProfileData()
    {
        // A missing key reads as 0, so a fresh install always goes through the reset branch.
        int savedVersion = PlayerPrefs.GetInt("ProfileVersion", 0);
        bool newThemeOpened = false;
        if (savedVersion < m_ProfileVersion)
        {
            print("incorrect profile version");
            // InAppManagerScript.Instance may not exist yet this early, which is why both calls
            // are guarded here.
            var inApp = InAppManagerScript.Instance;
            if (inApp != null)
                inApp.Backup();
            PlayerPrefs.DeleteAll();
            if (inApp != null)
                inApp.Restore();
            PlayerPrefs.SetInt("ProfileVersion", m_ProfileVersion);
            // CreateNewProfile calls LoadProfileData again. That nested call sees the version just
            // stored and loads normally, and this outer call then continues and loads everything a
            // second time.
            CreateNewProfile("Default");
            // Remembered so that themes needing no stars are opened once the array below exists.
            newThemeOpened = true;
        }

        int prof, themeIndex;
        int NumProfiles = PlayerPrefs.GetInt("NumProfiles", 0);
        // Every profile is rebuilt here. Anything held in memory but not stored in PlayerPrefs,
        // such as Stats, starts over.
        m_ProfilesData = new ProfileData[NumProfiles];
        m_iCurrentIndex = PlayerPrefs.GetInt("CurrentProfileIndex", 0);
        for (prof = 0; prof < NumProfiles; prof++)
        {
            // Slot n keeps the id of its profile in "ProfileId<n>". All the other keys use that
            // id, not n.
            m_ProfilesData[prof].id = PlayerPrefs.GetInt("ProfileId" + prof.ToString(), 0);
            string Profile = "Profile" + m_ProfilesData[prof].id.ToString();
            m_ProfilesData[prof].Name = PlayerPrefs.GetString(Profile + "_Name");
            m_ProfilesData[prof].HighScore = PlayerPrefs.GetInt(Profile + "_HighScore");
            m_ProfilesData[prof].Score = PlayerPrefs.GetInt(Profile + "_Score");
            m_ProfilesData[prof].MusicVolume = PlayerPrefs.GetFloat(Profile + "_MusicVolume");
            m_ProfilesData[prof].SfxVolume = PlayerPrefs.GetFloat(Profile + "_SfxVolume");
            // Stored as int. Any nonzero value reads as true, and a missing key reads as 0
            // (false).
            m_ProfilesData[prof].SfxMuted = PlayerPrefs.GetInt(Profile + "_SfxMuted") == 0 ? false : true;
            m_ProfilesData[prof].MusicMuted = PlayerPrefs.GetInt(Profile + "_MusicMuted") == 0 ? false : true;

            //Load Trophy
            m_ProfilesData[prof].TrophyObjects = new bool[(int)BackObjectsListScript.Types.Types_Max];
            string key = Profile + "_Trophy";
            for (int i = 0; i < m_ProfilesData[prof].TrophyObjects.Length; i++)
            {
                m_ProfilesData[prof].TrophyObjects[i] = PlayerPrefs.GetInt(key + i.ToString(), 0) == 0 ? false : true;
            }
            // Sized from the game configuration, so stored data for trophy levels beyond the
            // configured count is ignored.
            m_ProfilesData[prof].TrophyLevels = new LevelInfo[GameManScript.Instance.m_TrophyLevels.Length];
            for (int i = 0; i < m_ProfilesData[prof].TrophyLevels.Length; i++)
            {
                string Key = Profile + "_Trophy_Level" + i.ToString();
                m_ProfilesData[prof].TrophyLevels[i].Status = (LevelStatus)PlayerPrefs.GetInt(Key + "_Status", 0);
                m_ProfilesData[prof].TrophyLevels[i].Score = PlayerPrefs.GetInt(Key + "_Score", 0);
            }

            //Load The curren theme
            m_ProfilesData[prof].CurrentTheme = PlayerPrefs.GetInt(Profile + "_CurrentTheme", 0);
            m_ProfilesData[prof].LastLevel = PlayerPrefs.GetInt(Profile + "_LastLevel", 0);
            m_ProfilesData[prof].LastTheme = PlayerPrefs.GetInt(Profile + "_LastTheme", 0);
            // Defaults to -1 when never set. UpdateForOpeningThemes stores a theme index here.
            m_ProfilesData[prof].NewThemeShowingIndex = PlayerPrefs.GetInt(Profile + "_NewThemeShowingIndex", -1);
            //get all themes info
            int ThemesCount = PlayerPrefs.GetInt(Profile + "_Themes");
            m_ProfilesData[prof].Themes = new ThemeData[GameManScript.Instance.m_Themes.Length];
            // Counts only levels in opened themes. After the loop it equals one more than that
            // number, and it sizes TutorialHintIds.
            int linearIndex = 1;
            for (themeIndex = 0; themeIndex < m_ProfilesData[prof].Themes.Length; themeIndex++)
            {
                m_ProfilesData[prof].Themes[themeIndex].Status = ThemeStatus.Closed;
                m_ProfilesData[prof].Themes[themeIndex].LevelsInfo = new LevelInfo[GameManScript.Instance.m_Themes[themeIndex].m_Levels.Length];
                if (themeIndex < ThemesCount)
                {
                    string Key = Profile + "_Theme" + themeIndex.ToString();
                    m_ProfilesData[prof].Themes[themeIndex].LastLevel = PlayerPrefs.GetInt(Key + "_LastLevel", 0);
                    // Stored as an int cast back to the enum, where 0 is Closed and 1 is Opened.
                    // Only opened themes get their levels read.
                    m_ProfilesData[prof].Themes[themeIndex].Status = (ThemeStatus)PlayerPrefs.GetInt(Key + "_Status");
                    if (m_ProfilesData[prof].Themes[themeIndex].Status == ThemeStatus.Opened)
                    {
                        // "_Levels" is how many leading levels have stored data. Levels past it
                        // keep the Closed status set just below, with zero score and restarts.
                        int levelscount = PlayerPrefs.GetInt(Key + "_Levels");
                        for (int levelIndex = 0; levelIndex < (m_ProfilesData[prof].Themes[themeIndex].LevelsInfo).Length; levelIndex++)
                        {
                            string levelKey = Key + "_Level" + levelIndex;
                            m_ProfilesData[prof].Themes[themeIndex].LevelsInfo[levelIndex].Status = LevelStatus.Closed;
                            // This numbering is provisional, because UpdateLevelsNumbers later
                            // renumbers every level, closed themes included.
                            m_ProfilesData[prof].Themes[themeIndex].LevelsInfo[levelIndex].LinearIndex = linearIndex;
                            linearIndex++;
                            if (levelIndex < levelscount)
                            {

                                m_ProfilesData[prof].Themes[themeIndex].LevelsInfo[levelIndex].Status = (LevelStatus)PlayerPrefs.GetInt(levelKey + "_Status");
                                m_ProfilesData[prof].Themes[themeIndex].LevelsInfo[levelIndex].RestartsCount = PlayerPrefs.GetInt(levelKey + "_RestartsCount");
                                m_ProfilesData[prof].Themes[themeIndex].LevelsInfo[levelIndex].Score = PlayerPrefs.GetInt(levelKey + "_Score");
                                m_ProfilesData[prof].Themes[themeIndex].LevelsInfo[levelIndex].TutorialShown = PlayerPrefs.GetInt(levelKey + "_TutorialShown", 0) == 0 ? false : true;
                            }
                        }
                    }
                }
            }

            //load hints
            m_ProfilesData[prof].NumTutorialHints = PlayerPrefs.GetInt(Profile + "_TutorialHints", 0);
            // Capacity is levels in opened themes plus one. With one opened theme of 10 levels,
            // that gives 11 slots. AddTutorialHint writes at index NumTutorialHints without
            // growing the array, so the stored hint count must stay below this length.
            m_ProfilesData[prof].TutorialHintIds = new int[linearIndex];
            for (int i = 0; i < m_ProfilesData[prof].NumTutorialHints; i++)
                m_ProfilesData[prof].TutorialHintIds[i] = PlayerPrefs.GetInt(Profile + "_TutorialHint" + i.ToString());
            // Every profile gets a fresh, zeroed Stats object. Only the current profile's object
            // is filled, by LoadStats below.
            m_ProfilesData[prof].Statistic = new Stats();
        }
        // Must run after all profiles are built, since it walks each profile's Themes array.
        UpdateLevelsNumbers();
        LoadStats();
        if (newThemeOpened)
        {
            //set theme opened for new profiles.
            UpdateForOpeningThemes(0);
        }
    }

    /// <summary>
    /// Accepts 1 to 10 characters. A null name throws on Length instead of returning false.
    /// </summary>
    public bool ProfileNameIsValid(string Name)
    {
        return ((Name.Length>0)&&(Name.Length<=10));
    }
    /// <summary>
    /// Names come back in slot order, so position i in the result is the index SetCurrentProfile
    /// expects.
    /// </summary>
    public void GetProfileNames(out string[] Names)
    {
        int iNum=m_ProfilesData.Length;
        Names = new string[iNum];
        for (int i=0;i<iNum;i++)
        {
            Names[i] = m_ProfilesData[i].Name;
        }
    }

    public int GetNumProfiles()
    {
        return (m_ProfilesData.Length);
    }


    /// <summary>
    /// Kept only in PlayerPrefs, per profile, and reads false when never set. UpdateLevelResult
    /// sets it when a theme's last level is completed under the condition checked there.
    /// </summary>
    public bool NeedToShowClosedTheme
    {
        get
        {
            string Profile = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString();
            return (PlayerPrefs.GetInt(Profile + "_NeedToShowClosedTheme", 0) == 0 ? false : true);
        }
        set
        {
            string Profile = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString();
            PlayerPrefs.SetInt(Profile + "_NeedToShowClosedTheme", (value ? 1 : 0));
        }
    }

    /// <summary>
    /// The setter updates both the profile field and "_NewThemeShowingIndex".
    /// UpdateForOpeningThemes assigns each theme it opens, so the last one opened wins.
    /// </summary>
    public int NewThemeShowingIndex
    {
        get
        {
            return m_ProfilesData[m_iCurrentIndex].NewThemeShowingIndex;
        }
        set
        {
            m_ProfilesData[m_iCurrentIndex].NewThemeShowingIndex = value;
            string Profile = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString();
            PlayerPrefs.SetInt(Profile + "_NewThemeShowingIndex", value);
        }
    }

    /// <summary>
    /// Appends a hint id once. It returns false for an id already in the list, so duplicates are
    /// never stored. With stored hints [4, 7], adding 7 returns false, while adding 9 writes
    /// "_TutorialHint2" = 9, raises the count to 3 and returns true.
    /// </summary>
    public bool AddTutorialHint(int id)
    {
        int count = m_ProfilesData[m_iCurrentIndex].NumTutorialHints;
        for (int i = 0; i < count; i++)
        {
            if (m_ProfilesData[m_iCurrentIndex].TutorialHintIds[i]==id)
                return false;
        }

        m_ProfilesData[m_iCurrentIndex].TutorialHintIds[count] = id;
        string Profile = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString();
        PlayerPrefs.SetInt(Profile + "_TutorialHints",count+1);
        PlayerPrefs.SetInt(Profile + "_TutorialHint" + count.ToString(), id);
        m_ProfilesData[m_iCurrentIndex].NumTutorialHints++;
        return true;

    }

    /// <summary>
    /// Checks only the array capacity, not NumTutorialHints. An index between the count and the
    /// capacity returns the default 0.
    /// </summary>
    public int GetTutorialHintId(int index)
    {
        return m_ProfilesData[m_iCurrentIndex].TutorialHintIds[index];
    }

    public int GetTutorialHintsCount()
    {
        return m_ProfilesData[m_iCurrentIndex].NumTutorialHints;
    }


    public bool IsTutorialShown(int theme, int level)
    {
        return m_ProfilesData[m_iCurrentIndex].Themes[theme].LevelsInfo[level].TutorialShown;
    }

    /// <summary>
    /// Builds the same "_Theme&lt;t&gt;_Level&lt;l&gt;" key the loader uses. The loader reads the
    /// flag back only for levels below the theme's stored "_Levels" count in an opened theme.
    /// </summary>
    public void MarkTutorialShow(int theme, int level, bool value)
    {
        m_ProfilesData[m_iCurrentIndex].Themes[theme].LevelsInfo[level].TutorialShown = value;
        string key= "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString() + "_Theme" + theme + "_Level" + level;
        PlayerPrefs.SetInt(key + "_TutorialShown",value?1:0);

    }

    /// <summary>
    /// Returns the first ThemeNames value whose name appears inside the type's enum name, or -1
    /// when none does. Because the first match wins, a theme name contained in a later theme's name
    /// would capture that theme's types.
    /// </summary>
    private int GetThemeIndexByBackObjectType(BackObjectsListScript.Types type)
    {
        for (int i = 0; i < (int)BackObjectsListScript.ThemeNames.Max; i++)
        {
            string theme = ((BackObjectsListScript.ThemeNames)i).ToString();
            if (type.ToString().Contains(theme))
                return i;
        }
        return -1;
    }

    /// <summary>
    /// minStars 0 counts levels whose status is Complete or any star status.
    /// </summary>
    public int Theme_GetLevelsComplete(int theme)
    {
        return Theme_GetLevelsComplete(theme, 0);
    }

    /// <summary>
    /// A level counts when Status - Complete &gt;= minStars. With minStars 2, only CompleteStar2
    /// and CompleteStar3 count. Closed (-2) and Opened (-1) never count for minStars of 0 or more.
    /// </summary>
    public int Trophy_GetLevelsComplete(int minStars)
    {
        int result = 0;
        foreach (var i in m_ProfilesData[m_iCurrentIndex].TrophyLevels)
        {
            if ((int)i.Status - (int)LevelStatus.Complete >= minStars)
                result++;
        }
        return result;
    }

    public int Theme_GetLevelsComplete(int theme, int minStars)
    {
        int result = 0;
        foreach (var i in m_ProfilesData[m_iCurrentIndex].Themes[theme].LevelsInfo)
        {
            if ((int)i.Status-(int)LevelStatus.Complete >= minStars)
                result++;
        }
        return result;
    }

    public int Trophy_GetNumLevels()
    {
        return m_ProfilesData[m_iCurrentIndex].TrophyLevels.Length;
    }


    public int Theme_GetLevelsCount(int theme)
    {
        return m_ProfilesData[m_iCurrentIndex].Themes[theme].LevelsInfo.Length;
    }

    /// <summary>
    /// Covers theme levels only. CalculateOverallStars also adds trophy levels.
    /// </summary>
    public int GetTotalStarsEarned()
    {
        int result = 0;
        for (int i = 0; i < m_ProfilesData[m_iCurrentIndex].Themes.Length; i++)
        {
            result += Theme_GetStarsEarned(i);
        }
        return result;
    }

    /// <summary>
    /// themeScores is sized from GameManScript.NumThemes, while the loop runs over the profile's
    /// themes, sized from m_Themes.Length. The two counts must agree for the indexing to fit.
    /// totalScore also includes trophy level scores, which themeScores leaves out.
    /// </summary>
    public void GetScores(out int[] themeScores, out int totalScore)
    {
        totalScore = 0;
        int themeIndex=0;
        themeScores = new int[GameManScript.Instance.NumThemes];
        foreach (var i in m_ProfilesData[m_iCurrentIndex].Themes)
        {
            int themeScore=0;
            foreach (var j in i.LevelsInfo)
                themeScore += j.Score;
            themeScores[themeIndex] = themeScore;
            themeIndex++;
            totalScore += themeScore;
        }

        foreach (var i in m_ProfilesData[m_iCurrentIndex].TrophyLevels)
            totalScore += i.Score;
    }

    /// <summary>
    /// Kept only in PlayerPrefs, per profile, and reads 0 until first set.
    /// </summary>
    public void SetManyBlocksOutCounter(int c)
    {
        string key = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString() + "_ManyBlocksOutCounter";
        PlayerPrefs.SetInt(key, c);
    }

    public int GetManyBlocksOutCounter()
    {
        string key = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString() + "_ManyBlocksOutCounter";
        return PlayerPrefs.GetInt(key, 0);
    }

    public void IncManyBlocksOutCounter()
    {
        SetManyBlocksOutCounter(1 + GetManyBlocksOutCounter());
    }
    
    /// <summary>
    /// Gives the same total as GetScores, without the per-theme breakdown.
    /// </summary>
    public int GetTotalScore()
    {
        int totalScore = 0;
        foreach (var i in m_ProfilesData[m_iCurrentIndex].Themes)
            foreach (var j in i.LevelsInfo)
                totalScore += j.Score;
        foreach (var i in m_ProfilesData[m_iCurrentIndex].TrophyLevels)
            totalScore += i.Score;
        return totalScore;
    }

    public int GetNumLevelsComplete3()
    {
        int result=0;
        foreach (var i in m_ProfilesData[m_iCurrentIndex].Themes)
            foreach (var j in i.LevelsInfo)
                if (j.Status == LevelStatus.CompleteStar3)
                    result++;
        return result;
    }

    /// <summary>
    /// A theme counts only if every level has three stars, so a theme with no levels counts as
    /// complete.
    /// </summary>
    public int GetNumThemesComplete3()
    {
        int result=0;
        foreach (var i in m_ProfilesData[m_iCurrentIndex].Themes)
        {
            bool complete = true;
            foreach (var j in i.LevelsInfo)
                if (j.Status != LevelStatus.CompleteStar3)
                {
                    complete = false;
                    break;
                }
            if (complete)
                result++;
        }
        return result;
    }

    /// <summary>
    /// Relies on the enum order, so Opened, Complete and every star status all count.
    /// </summary>
    public int GetNumBonusLevelsOpened()
    {
        int result = 0;
        foreach (var i in m_ProfilesData[m_iCurrentIndex].TrophyLevels)
            if (i.Status >= ProfileManScript.LevelStatus.Opened)
                result++;
        return result;
    }

    public int GetNumObjectsCollected()
    {
        int result = 0;
        foreach (var i in m_ProfilesData[m_iCurrentIndex].TrophyObjects)
            if (i)
                result++;
        return result;
    }

    public float GetTimePlayed()
    {
        return (0.0f);
    }

    /// <summary>
    /// Adds Status - Complete for completed levels. For example, CompleteStar3 adds 3 and Complete
    /// adds 0.
    /// </summary>
    public int Theme_GetStarsEarned(int theme)
    {
        int iRes = 0;
        foreach (var i in m_ProfilesData[m_iCurrentIndex].Themes[theme].LevelsInfo)
        {
            if (i.Status >= LevelStatus.Complete)
                iRes += (i.Status - LevelStatus.Complete);
        }

        return iRes;
    }

    /// <summary>
    /// Reads the threshold from the game configuration, not from the profile.
    /// </summary>
    public int Theme_GetStarsCount(int theme)
    {
        return GameManScript.Instance.m_Themes[theme].m_StarsToOpen;
    }

    /// <summary>
    /// Index i is cast back to Types, which relies on TrophyObjects following the enum order. Each
    /// type is assigned to a theme by GetThemeIndexByBackObjectType's name match.
    /// </summary>
    public int Theme_GetItemsCollected(int theme)
    {
        int result = 0;
        for (int i = 0; i < m_ProfilesData[m_iCurrentIndex].TrophyObjects.Length; i++)
            if (m_ProfilesData[m_iCurrentIndex].TrophyObjects[i])
                if (GetThemeIndexByBackObjectType((BackObjectsListScript.Types)i) == theme)
                    result++;
        return result;
    }

    public int Theme_GetItemsCount(int theme)
    {
        int result = 0;
        for (int i = 0; i < m_ProfilesData[m_iCurrentIndex].TrophyObjects.Length; i++)
            if (GetThemeIndexByBackObjectType((BackObjectsListScript.Types)i) == theme)
                result++;
        return result;
    }

    /// <summary>
    /// Stores the flag, then opens every Closed trophy level whose RequestItems are all collected.
    /// Levels already opened or completed are left alone. A trophy level with an empty RequestItems
    /// list opens on the first call.
    /// </summary>
    public void SetTrophy(int Theme, BackObjectsListScript.Types type, bool value)
    {
        string TrophyKey = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString() + "_Trophy" + ((int)type).ToString();
        m_ProfilesData[m_iCurrentIndex].TrophyObjects[(int)type] = value;
        PlayerPrefs.SetInt(TrophyKey, (value ? 1 : 0));

        int levelCount = m_ProfilesData[m_iCurrentIndex].TrophyLevels.Length;
        for (int i = 0; i < levelCount; i++)
        {
            if (m_ProfilesData[m_iCurrentIndex].TrophyLevels[i].Status == LevelStatus.Closed)
            {
                BackObjectsListScript.Types[] requstItems=GameManScript.Instance.m_TrophyLevels[i].RequestItems;
                bool allGets = true;
                for (int j = 0; j < requstItems.Length; j++)
                {
                    if (!m_ProfilesData[m_iCurrentIndex].TrophyObjects[(int)requstItems[j]])
                    {
                        allGets = false;
                        break;
                    }
                }
                if (allGets)
                {
                    print("all unlocked");
                    m_ProfilesData[m_iCurrentIndex].TrophyLevels[i].Status = LevelStatus.Opened;
                    string Profile_key = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString() + "_Trophy_Level" + i.ToString() + "_Status";
                    PlayerPrefs.SetInt(Profile_key, (int)LevelStatus.Opened);
                }
            }
        }
    }

    public LevelInfo GetTrophyLevel(int index)
    {
        return m_ProfilesData[m_iCurrentIndex].TrophyLevels[index];
    }

    public LevelInfo GetLevelInfo(int Theme, int Level)
    {
        return m_ProfilesData[m_iCurrentIndex].Themes[Theme].LevelsInfo[Level];
    }
    public ThemeStatus GetThemeStatus(int Theme)
    {
        return m_ProfilesData[m_iCurrentIndex].Themes[Theme].Status;
    }


    /// <summary>
    /// Types_Max marks the end of the enum, not a real object, so it returns false instead of
    /// indexing past the array.
    /// </summary>
    public bool GetTrophyObjectState(BackObjectsListScript.Types type)
    {
        if (type == BackObjectsListScript.Types.Types_Max) return false;
        return m_ProfilesData[m_iCurrentIndex].TrophyObjects[(int)type];
    }

    /// <summary>
    /// Returns true when the array is empty.
    /// </summary>
    public bool IsAllTrophyObjectsGets()
    { 
        foreach (var i in m_ProfilesData[m_iCurrentIndex].TrophyObjects)
            if (!i)
                return false;
        return true;
    }

    /// <summary>
    /// Each trophy level is worth at most 3 stars, and negative values are clamped. With statuses
    /// Complete, CompleteStar2 and Opened, this gives 0 + 2 + 0 = 2 stars of 9. Levels are read
    /// through GetInstance(), the tagged object, not through this instance.
    /// </summary>
    public void GetTrophyInfo(out int stars, out int maxStars)
    {
        stars = 0;
        var trophyLevels=GameManScript.Instance.m_TrophyLevels;
        maxStars = 3*trophyLevels.Length;
        for (int iLevel = 0; iLevel < trophyLevels.Length; iLevel++)
        {
            int starsForLevel = (int)GetInstance().GetTrophyLevel(iLevel).Status - (int)LevelStatus.Complete;
            if (starsForLevel < 0) starsForLevel = 0;
            stars += starsForLevel;
        }
    }

    /// <summary>
    /// Levels below Complete give negative values, which are skipped. For 4 levels at
    /// CompleteStar3, Complete, Opened and CompleteStar1, the result is Stars 4 and MaxStars 12.
    /// </summary>
    public void GetThemeInfo(int Theme, out int Stars, out int MaxStars)
    {
        Stars = 0;
        MaxStars = m_ProfilesData[m_iCurrentIndex].Themes[Theme].LevelsInfo.Length*3;
        for (int i = 0; i < m_ProfilesData[m_iCurrentIndex].Themes[Theme].LevelsInfo.Length; i++)
        {
            int iLevelStar=(int)m_ProfilesData[m_iCurrentIndex].Themes[Theme].LevelsInfo[i].Status-(int)ProfileManScript.LevelStatus.Complete;
            if (iLevelStar>0)
                Stars += iLevelStar;
        }
    }

    public int GetCurrentProfile()
    {
        return m_iCurrentIndex;
    }
    /// <summary>
    /// Checks the index against the stored "NumProfiles" and ignores values out of range. The stats
    /// of the profile being left are not written, so call SaveStats first if they must be kept.
    /// </summary>
    public void SetCurrentProfile(int Index)
    {
        int NumProfiles = PlayerPrefs.GetInt("NumProfiles", 0);
        if ((Index < 0)||(Index >= NumProfiles)) return;
        m_iCurrentIndex = Index;
        //get Profile key
        PlayerPrefs.SetInt("CurrentProfileIndex", Index);
        LoadStats();

    }
    /// <summary>
    /// The new id is the largest stored id plus one. Stored ids 0 and 2 give 3, and no profiles
    /// give 0, so existing keys are not reused. The profile takes the next slot with theme 0 and
    /// its level 0 open. It becomes current, and LoadProfileData rebuilds every profile.
    /// </summary>
    public void CreateNewProfile(string Name)
    {
        int NumProfiles = PlayerPrefs.GetInt("NumProfiles", 0);
        int maxid = -1;
        for (var i = 0; i < NumProfiles; ++i)
        {
            int id = PlayerPrefs.GetInt("ProfileId" + i.ToString(), 0);
            if (maxid < id)
                maxid = id;
        }
        string Profile = "Profile" + (maxid + 1).ToString();
        PlayerPrefs.SetInt("NumProfiles", NumProfiles + 1);
        PlayerPrefs.SetInt("ProfileId" + NumProfiles.ToString(), maxid + 1);
        PlayerPrefs.SetString(Profile + "_Name", Name);
        PlayerPrefs.SetInt(Profile + "_Themes", 1);
        PlayerPrefs.SetInt(Profile + "_Theme0_Status", 1);
        PlayerPrefs.SetInt(Profile + "_Theme0_Levels", 1);
        PlayerPrefs.SetInt(Profile + "_Theme0_Level0_Status", 1);
        PlayerPrefs.SetInt(Profile + "_Theme0_Level0_Score", 0);
        PlayerPrefs.SetInt(Profile + "_Score", 0);
        PlayerPrefs.SetInt(Profile + "_HighScore", 0);
        PlayerPrefs.SetFloat(Profile + "_MusicVolume", 1.0f);
        PlayerPrefs.SetFloat(Profile + "_SfxVolume", 1.0f);
        PlayerPrefs.SetInt(Profile + "_SfxMuted", 0);
        PlayerPrefs.SetInt(Profile + "_MusicMuted", 0);
        PlayerPrefs.SetInt(Profile + "_CurrentTheme", 0);
        PlayerPrefs.SetInt(Profile + "_LastLevel", 0);
        AchieveManScript.ResetForProfile(Profile);
        PlayerPrefs.SetInt("CurrentProfileIndex", NumProfiles);
        m_iCurrentIndex = NumProfiles;
        LoadProfileData();
    }
    /// <summary>
    /// Stores each value in PlayerPrefs and in the profile struct, so GetSoundVolumes returns it
    /// without reloading.
    /// </summary>
    public void SetSoundVolumes(bool SfxMuted, bool MusicMuted, float MusicVolume, float SfxVolume)
    {
        string Profile = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString();
        PlayerPrefs.SetFloat(Profile + "_MusicVolume", MusicVolume);
        PlayerPrefs.SetFloat(Profile + "_SfxVolume", SfxVolume);
        PlayerPrefs.SetInt(Profile + "_SfxMuted", SfxMuted?1:0);
        PlayerPrefs.SetInt(Profile + "_MusicMuted", MusicMuted ? 1 : 0);
        m_ProfilesData[m_iCurrentIndex].MusicVolume = MusicVolume;
        m_ProfilesData[m_iCurrentIndex].SfxVolume = SfxVolume;
        m_ProfilesData[m_iCurrentIndex].SfxMuted = SfxMuted;
        m_ProfilesData[m_iCurrentIndex].MusicMuted = MusicMuted;

    }
    /// <summary>
    /// The setter writes "_CurrentTheme" and the field together.
    /// </summary>
    public int CurrentTheme
    {
        get
        {
            return m_ProfilesData[m_iCurrentIndex].CurrentTheme;
        }
        set
        {
            string Profile = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString();
            PlayerPrefs.SetInt(Profile + "_CurrentTheme", value);
            m_ProfilesData[m_iCurrentIndex].CurrentTheme = value;
        }
    }

    public int LastTheme
    {
        get
        {
            return m_ProfilesData[m_iCurrentIndex].LastTheme;
        }
        set
        {
            string Profile = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString();
            PlayerPrefs.SetInt(Profile + "_LastTheme", value);
            m_ProfilesData[m_iCurrentIndex].LastTheme = value;
        }
    }
    public int GetLastLevel(int theme)
    {
        return m_ProfilesData[m_iCurrentIndex].Themes[theme].LastLevel;
    }
    /// <summary>
    /// Stored per theme under "_Theme&lt;t&gt;_LastLevel", which the loader reads only for themes
    /// below the stored theme count.
    /// </summary>
    public void SetLastLevel(int theme, int level)
    {
        string Profile = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString();
        string ThemePrefix = Profile + "_Theme" + theme.ToString();
        PlayerPrefs.SetInt(ThemePrefix + "_LastLevel", level);
        m_ProfilesData[m_iCurrentIndex].Themes[theme].LastLevel = level;
    }
    

    public void GetSoundVolumes(out float MusicVolume, out float SfxVolume, out bool SfxMuted, out bool MusicMuted)
    {
        MusicVolume = m_ProfilesData[m_iCurrentIndex].MusicVolume;
        SfxVolume = m_ProfilesData[m_iCurrentIndex].SfxVolume;
        SfxMuted = m_ProfilesData[m_iCurrentIndex].SfxMuted;
        MusicMuted = m_ProfilesData[m_iCurrentIndex].MusicMuted;
    }

    /// <summary>
    /// DontDestroyOnLoad keeps this object, and its loaded profiles, across scene loads. Loading
    /// here needs GameManScript.Instance to be ready, since LoadProfileData reads its theme and
    /// trophy configuration.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        LoadProfileData();
    }
    
	
    /// <summary>
    /// Gives other components the same key prefix this class uses, so their per-profile keys follow
    /// the current profile.
    /// </summary>
    public string GetProfilePrefix()
    {
        return ("Profile"+m_ProfilesData[m_iCurrentIndex].id.ToString());
    }

    /// <summary>
    /// Writes "_Score" and the field together.
    /// </summary>
    public void SetScore(int Score)
    {
        string Profile = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString();
        PlayerPrefs.SetInt(Profile + "_Score",Score);
        m_ProfilesData[m_iCurrentIndex].Score = Score;
    }
    public int GetScore()
    {
        return m_ProfilesData[m_iCurrentIndex].Score;
    }

    public void SetLevelComplete(int Level)
    {
    }
    /// <summary>
    /// Looks up the tagged object on every call and returns null when none is found. The as cast
    /// also yields null when the object has no ProfileManScript component.
    /// </summary>
    public static ProfileManScript GetInstance()
    {
        GameObject o = GameObject.FindWithTag("ProfileMan");
        if (o !=null)
        {
            return o.GetComponent(typeof(ProfileManScript)) as ProfileManScript;
        }
        return null;
    }
	/// <summary>
	/// Reads the stored best score straight from PlayerPrefs. In a trophy level, GameManScript's
	/// CurrentLevel is used as the trophy level index.
	/// </summary>
	public int GetCurrentLevelRecord()
	{
		if (GameManScript.Instance.InTrophyLevel()) 
		{
            print("Current level: " + GameManScript.Instance.CurrentLevel);
            string ScoreKey = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString() + "_Trophy_Level" + GameManScript.Instance.CurrentLevel.ToString() + "_Score";
            return PlayerPrefs.GetInt(ScoreKey, 0);
		}
		else
		{
			int theme=GameManScript.Instance.CurrentTheme;
			int level = GameManScript.Instance.CurrentLevel;
			string ScoreKey = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString() + "_Theme"+theme+"_Level"+level+"_Score";
			return PlayerPrefs.GetInt(ScoreKey, 0);
		}
	}
    /// <summary>
    /// Raises the stored "_Themes" count when needed, so the loader reads this theme's entry. Only
    /// a theme not yet marked opened is seeded with one open level (level 0) and updated in memory.
    /// An already opened theme keeps its level data.
    /// </summary>
    public void OpenTheme(int Theme)
    {
        string Profile = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString();
        int loadedThemes = PlayerPrefs.GetInt(Profile + "_Themes", 0);
        if (Theme >= loadedThemes)
        {
            PlayerPrefs.SetInt(Profile + "_Themes", Theme + 1);
        }
        bool themeOpened = PlayerPrefs.GetInt(Profile + "_Theme" + Theme + "_Status", 0) == 0 ? false : true;

        if (!themeOpened)
        {
            PlayerPrefs.SetInt(Profile + "_Theme" + Theme + "_Status", 1);
            PlayerPrefs.SetInt(Profile + "_Theme" + Theme + "_Levels", 1);
            PlayerPrefs.SetInt(Profile + "_Theme" + Theme + "_Level0_Status", 1);
            
            m_ProfilesData[m_iCurrentIndex].Themes[Theme].Status = ThemeStatus.Opened;
            m_ProfilesData[m_iCurrentIndex].Themes[Theme].LevelsInfo[0].Status = LevelStatus.Opened;
        }
    }

    // сохраняем результат для уровня
    // возвращает: новый рекорд?
    public bool UpdateTrophyLevelResult(int Level, LevelStatus Status,int Score)
    {
        // The best score comes from PlayerPrefs, and the old status from the in-memory entry.
        print("Level = " + Level.ToString());
        string Profile = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString() + "_Trophy_Level" + Level.ToString();
        bool newRecord = false;
        int oldScore = PlayerPrefs.GetInt(Profile+"_Score", 0);
        // A score of 0 stored, or never stored, always counts as a new record, so the first result
        // replaces it even when lower.
        if ((Score>oldScore)||(oldScore==0))
        {
            newRecord=true;
            PlayerPrefs.SetInt(Profile + "_Score", Score);
        }
        LevelStatus OldStatus = m_ProfilesData[m_iCurrentIndex].TrophyLevels[Level].Status;
        // Status never goes down. For example, an old 500-point CompleteStar2 followed by a
        // 400-point CompleteStar1 keeps CompleteStar2 and 500.
        LevelStatus BestStatus = Status > OldStatus ? Status : OldStatus;
        PlayerPrefs.SetInt(Profile + "_Status", (int)BestStatus);
        m_ProfilesData[m_iCurrentIndex].TrophyLevels[Level].Status = BestStatus;
        m_ProfilesData[m_iCurrentIndex].TrophyLevels[Level].Score = newRecord ? Score : oldScore;
        // Only a star result can change the star total, so themes are checked for opening only
        // then.
        if (Status > LevelStatus.Complete)
        {
            int stars, allStars;
            CalculateOverallStars(out stars, out allStars);
            UpdateForOpeningThemes(stars);
        }
        return newRecord;
    }

    /// <summary>
    /// Finds the level with the most restarts. The strict comparison keeps the earliest level on
    /// ties. With no restarts recorded, it reports 0 restarts and level 1.
    /// </summary>
    public void GetRestartsInfo(out int MaxLevelRestarts, out int BestLevelLinearIndex)
    {
        int maxRestarts = 0;
        int level = 1;
        for (int theme = 0; theme < (m_ProfilesData[m_iCurrentIndex].Themes).Length; theme++)
        {
            for (int intLevel = 0; intLevel < m_ProfilesData[m_iCurrentIndex].Themes[theme].LevelsInfo.Length; intLevel++)
            {
                int restarts = m_ProfilesData[m_iCurrentIndex].Themes[theme].LevelsInfo[intLevel].RestartsCount;
                if (maxRestarts < restarts)
                {
                    maxRestarts = restarts;
                    level = m_ProfilesData[m_iCurrentIndex].Themes[theme].LevelsInfo[intLevel].LinearIndex;
                }
            }
        }

        BestLevelLinearIndex = level;
        MaxLevelRestarts = maxRestarts;
    }
    /// <summary>
    /// Increments in memory, then writes the new count, so the stored value matches the field.
    /// </summary>
    public void IncLevelRestart(int Theme, int Level)
    {
        m_ProfilesData[m_iCurrentIndex].Themes[Theme].LevelsInfo[Level].RestartsCount++;
        string LevelKey = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString() + "_Theme" + Theme + "_Level" + Level;
        PlayerPrefs.SetInt(LevelKey + "_RestartsCount", m_ProfilesData[m_iCurrentIndex].Themes[Theme].LevelsInfo[Level].RestartsCount);

    }

    /// <summary>
    /// Each level, theme or trophy, adds 3 to allStars and its clamped Status - Complete to stars.
    /// Two theme levels at CompleteStar3 and Opened plus one trophy level at CompleteStar1 give
    /// stars 4 and allStars 9.
    /// </summary>
    public void CalculateOverallStars(out int stars, out int allStars)
    {
        stars = 0;
        allStars = 0;
        var Themes = m_ProfilesData[m_iCurrentIndex].Themes;
        for (int iTheme = 0; iTheme < Themes.Length; iTheme++)
        {
            var Levels = Themes[iTheme].LevelsInfo;

            allStars += Levels.Length * 3;
            for (int iLevel = 0; iLevel < Levels.Length; iLevel++)
            {
                stars += Mathf.Max(0, (int)Levels[iLevel].Status - (int)LevelStatus.Complete);
            }
        }

        var trophyLevels = m_ProfilesData[m_iCurrentIndex].TrophyLevels;
        allStars += 3*trophyLevels.Length;
        foreach (var Level in trophyLevels)
            stars += Mathf.Max(0, (int)Level.Status - (int)LevelStatus.Complete);
    }
    /// <summary>
    /// Opens every still-Closed theme whose m_StarsToOpen is met by stars or that the in-app
    /// manager reports as purchased. It returns the index of the last theme opened, or -1 if none.
    /// profThemes is indexed with the configured theme count, which matches how LoadProfileData
    /// sizes it.
    /// </summary>
    private int UpdateForOpeningThemes(int stars)
    {
        int result = -1;
        var inApp = InAppManagerScript.Instance;
        var gameManScriptInstance = GameManScript.Instance;
        var themesInfo = gameManScriptInstance.m_Themes;
        var profThemes = m_ProfilesData[m_iCurrentIndex].Themes;

        for (int Theme = 0; Theme < themesInfo.Length; Theme++)
        {
            if (profThemes[Theme].Status == ThemeStatus.Closed)
            {
                if (stars >= themesInfo[Theme].m_StarsToOpen
                    || (inApp && inApp.IsThemePurchased(Theme)))
                {
                    result = Theme;
                    // The setter persists the index. With several themes opened in one pass, the
                    // highest index is what remains.
                    NewThemeShowingIndex = Theme;
                    
                    OpenTheme(Theme);
                }
            }
        }
        return result;
    }

    // сохраняем результат для уровня
    // возвращает: новый рекорд?
    public bool UpdateLevelResult(int Theme, int Level, LevelStatus Status, int Score,out int newOpenedTheme, out bool recordUpdated)
    {
        // newOpenedTheme stays -1 unless a star result opens a theme below.
        newOpenedTheme = -1;
        bool newRecord = false;
        recordUpdated = false;
        string LevelKey = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString() + "_Theme" + Theme + "_Level" + Level;
        int OldScore = m_ProfilesData[m_iCurrentIndex].Themes[Theme].LevelsInfo[Level].Score;
        LevelStatus OldStatus = m_ProfilesData[m_iCurrentIndex].Themes[Theme].LevelsInfo[Level].Status;
        //если больше очков, или если результат был хуже, и получилось набрать звезды
        if ((Score > OldScore) || (OldScore == 0))
        {
            newRecord = true;
            if (OldScore != 0) recordUpdated = true;
            LevelStatus BestStatus = Status > OldStatus ? Status : OldStatus;
            PlayerPrefs.SetInt(LevelKey + "_Score", Score);
            PlayerPrefs.SetInt(LevelKey + "_Status", (int)BestStatus);
            m_ProfilesData[m_iCurrentIndex].Themes[Theme].LevelsInfo[Level].Score = Score;
            m_ProfilesData[m_iCurrentIndex].Themes[Theme].LevelsInfo[Level].Status = BestStatus;
        }
        else
            if ((int)Status > (int)OldStatus)
            {
                print("stars > oldStars, but score < oldScore ");
                PlayerPrefs.SetInt(LevelKey + "_Score", Score);
                PlayerPrefs.SetInt(LevelKey + "_Status", (int)Status);
                m_ProfilesData[m_iCurrentIndex].Themes[Theme].LevelsInfo[Level].Score = Score;
                m_ProfilesData[m_iCurrentIndex].Themes[Theme].LevelsInfo[Level].Status = Status;
            }
        //Open Next Level
        if (Status >= LevelStatus.Complete)
        {
            // Plain Complete adds no stars, so only star results recompute totals and check theme
            // thresholds.
            if (Status > LevelStatus.Complete)
            {
                int stars, allStars;
                CalculateOverallStars(out stars,out allStars);
                newOpenedTheme = UpdateForOpeningThemes(stars);
            }
            // Unlocks the next level only when this is not the theme's last level and the next one
            // is still Closed.
            if (Level != m_ProfilesData[m_iCurrentIndex].Themes[Theme].LevelsInfo.Length - 1)
            {
                if (m_ProfilesData[m_iCurrentIndex].Themes[Theme].LevelsInfo[Level + 1].Status == LevelStatus.Closed)
                {
                    int lastOpenedLevelsInTheme = PlayerPrefs.GetInt("Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString() + "_Theme" + Theme + "_Levels", 0);
                    //lastOpenedLevelsInTheme скок их было открыто, значит на номер lastOpenedLevelInthem+1 есть новый.
                    //если мы прошли уровень номер lastOpenedLevelInthem, то lastOpenedLevelInthem надо увеличить на 1

                    if (Level + 1 >= lastOpenedLevelsInTheme)
                        PlayerPrefs.SetInt("Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString() + "_Theme" + Theme + "_Levels", Level + 2);
                    m_ProfilesData[m_iCurrentIndex].Themes[Theme].LevelsInfo[Level + 1].Status = LevelStatus.Opened;
                    string NextLevelKey = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString() + "_Theme" + Theme + "_Level" + (Level + 1).ToString();
                    PlayerPrefs.SetInt(NextLevelKey + "_Score", 0);
                    PlayerPrefs.SetInt(NextLevelKey + "_Status", (int)LevelStatus.Opened);
                }
            }
            else
                if (EventManScript.GetInstance().PrevCompletedStars == -1)
                {
                    NeedToShowClosedTheme = true;
                }
        }
        return newRecord;
    }

    /// <summary>
    /// Read from PlayerPrefs, not from the HighScore field.
    /// </summary>
    public int GetHighScore()
    {
        string Profile = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString();
        return PlayerPrefs.GetInt(Profile + "_HighScore", 0);
    }

    /// <summary>
    /// Resets the stored "_CurrentLevel" to 1 and "_Score" to 0. It returns true only when Score is
    /// strictly greater than the stored high score. The in-memory Score field is not changed here.
    /// </summary>
    public bool GameComplete(int Score)
    {
        string Profile = "Profile" + m_ProfilesData[m_iCurrentIndex].id.ToString();
        int HighScore=PlayerPrefs.GetInt(Profile+"_HighScore",0);
        PlayerPrefs.SetInt(Profile + "_CurrentLevel", 1);
        PlayerPrefs.SetInt(Profile + "_Score", 0);
        if (Score>HighScore)
        {
            PlayerPrefs.SetInt(Profile + "_HighScore", Score);
            m_ProfilesData[m_iCurrentIndex].HighScore = Score;

            return (true);
        }
        return (false);
        
    }
}
