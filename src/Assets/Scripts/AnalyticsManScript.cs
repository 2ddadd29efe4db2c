/*
 * Holds the records for level, theme-complete, achievement and in-app events, plus a
 * scene-persistent component whose Report methods print a record's fields to the Unity console
 * while DebugMode is set. With DebugMode off, each Report method does nothing after its null
 * check. Instance finds the component through the "AnalyticsMan" tag on first use and caches it.
 * Start keeps the object alive across scene loads, so that cached reference stays usable.
 */
using UnityEngine;

public class AnalyticsManScript : MonoBehaviour
{
	public enum LevelResult
	{
		GuiLevelSelect,
		GuiTutorial,
		GuiRestart,
		HudRestart,
		EndRestart,
		EndSkip,
		EndLevelSelect,
		EndNextLevel
	}
	
	public class LevelTableItem
	{
		public int Level{get; set;}
		public bool CollectionLevel{get; set;}
		public int Duration{get; set;}
		public int PrevCompletedStars{get; set;}
		public bool PrevHitBackObject{get; set;}
		public bool HitBackObject{get; set;}
		public int Scores = 0;
		public int Stars = 0;
		public int NumBallThrows{get; set;}
		public int NumGoodThrows{get; set;}
		public LevelResult LevelResult = LevelResult.GuiLevelSelect;
	}
	public bool DebugMode = true;
	
	public class ThemeCompleteItem
	{
		public int Theme{get; set;}
		public int[] ThemesStars{get; set;}
		public int CollectionStars{get; set;}
	}
	
	public class AchieveItem
	{
		public string AchieveID;
		public int Level;
		public bool CollectionLevel;
	}

	public class InAppItem
	{
		public string InAppID{get; set;}
		public int[] ThemesStars{get; set;}
		public int CollectionStars{get; set;}
		public int NumStartedLevels{get; set;}
		public int NumCompletedLevels{get; set;}
		public int NumFailedLevels{get; set;}
		public int NumRestartedLevels{get; set;}
	}
	
	// Use this for initialization
	void Start ()
	{
		// Without this the object would be destroyed on the next scene load, and Instance would
		// have to search for it again.
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	
	private static AnalyticsManScript m_Instance = null;
	
	public static AnalyticsManScript Instance{
		get{
			// Unity's overloaded == also treats a destroyed component as null, so a stale cached
			// reference causes a fresh tag lookup.
			if (m_Instance==null){  
				GameObject obj = GameObject.FindWithTag("AnalyticsMan");
				// If the tagged object lacks this component, the cast gives null and the lookup
				// repeats on the next access.
				if(obj) m_Instance = obj.GetComponent(typeof(AnalyticsManScript)) as AnalyticsManScript;
				else
				{
					m_Instance = null;
				}
			}
			// This can still be null when no object carries the tag, so callers must check before
			// calling Report methods.
			return m_Instance;
		}
	}
	
	public void ReportLevelAnalyticsInfo(LevelTableItem item)
	{
		if(item == null) return;
		
		if(DebugMode)
		{
			print("Reporting level analytics info: ");
			// Collection levels get a "c_" prefix, so collection level 3 prints "Level: c_3" and
			// ordinary level 3 prints "Level: 3".
			print("Level: " + (item.CollectionLevel ? "c_" : "") + item.Level);
			print("CollectionLevel: " + item.CollectionLevel);
			print("Duration: " + item.Duration);
			print("PrevCompletedStars: " + item.PrevCompletedStars);
			print("PrevHitBackObject: " + item.PrevHitBackObject);
			print("HitBackObject: " + item.HitBackObject);
			print("Scores: " + item.Scores);
			print("Stars: " + item.Stars);
			print("LevelResult: " + item.LevelResult);
			print("NumBallThrows: " + item.NumBallThrows);
			print("NumGoodThrows: " + item.NumGoodThrows);
		}
	}
	
	public void ReportThemeCompleteInfo(ThemeCompleteItem item)
	{
		if(item == null) return;
		
		if(DebugMode)
		{
			print("Reporting theme complete analytics info: ");
			
			print("Theme: " + item.Theme);
			// ThemesStars must be set before this call. Labels are one-based, so index 0 prints as
			// "ThemeStars1".
			for(int i=0; i<item.ThemesStars.Length; ++i)
				print("ThemeStars" + (i+1) + ": " + item.ThemesStars[i]);
			print("CollectionStars: " + item.CollectionStars);
		}
	}
	
	public void ReportAchieveInfo(AchieveItem item)
	{
		if(item == null) return;

		if(DebugMode)
		{
			print("Reporting Achieve analytics info: ");
			
			print("AchieveID: " + item.AchieveID);
			print("Level: " + (item.CollectionLevel ? "c_" : "") + item.Level);
		}
	}
	
	public void ReportInAppInfo(InAppItem item)
	{
		if(item == null) return;

		if(DebugMode)
		{
			print("Reporting InApp analytics info: ");
			
			print("InAppID: " + item.InAppID);
			// Same one-based labelling as the theme report, and ThemesStars likewise must not be
			// null.
			for(int i=0; i<item.ThemesStars.Length; ++i)
            print("ThemeStars" + (i+1) + ": " + item.ThemesStars[i]);
			print("CollectionStars: " + item.CollectionStars);
			print("NumStartedLevels: " + item.NumStartedLevels);
			print("NumCompletedLevels: " + item.NumCompletedLevels);
			print("NumFailedLevels: " + item.NumFailedLevels);
			print("NumRestartedLevels: " + item.NumRestartedLevels);
		}
	}
}
