// Rules of the profile and the level results: what a result keeps, what it opens (levels, themes, the trophy level),
// stars from the score, the skip offer, where Next leads, and what a new profile version or a reset keeps.
using UnityEngine;
using Xunit;
using static Game;
using LS = ProfileManScript.LevelStatus;

public class ProfileTests
{
	/// <summary>
	/// The status is written as Complete plus the star count; the helper returns the record flag
	/// and discards the out values.
	/// </summary>
	static bool Result(int theme, int level, int stars, int score)
	{
		int opened;
		bool updated;
		return Profile.UpdateLevelResult(theme, level, LS.Complete + stars, score, out opened, out updated);
	}

	[Theory]
	[InlineData(0, 0, 500, 1, true, false, 500, 1)]		// first result
	[InlineData(500, 1, 700, 2, true, true, 700, 2)]	// better score: a new record
	[InlineData(700, 2, 600, 3, false, false, 600, 3)]	// lower score, more stars: the stars count
	[InlineData(700, 2, 600, 1, false, false, 700, 2)]	// worse: kept as it was
	[InlineData(600, 3, 700, 2, true, true, 700, 3)]	// better score, fewer stars: the stars kept
	public void ALevelResultKeepsTheBetterOne(int oldScore, int oldStars, int score, int stars, bool record, bool updated, int keptScore, int keptStars)
	{
		using (Game g = new Game())
		{
			// The rows with an old score of 0 have no earlier result, so this is the level's first
			// one.
			if (oldScore > 0)
				Result(0, 0, oldStars, oldScore);
			int opened;
			bool recordUpdated;
			// The return value says the result was a record, while recordUpdated says an earlier
			// result existed and was improved, as the first row shows with true and false.
			Assert.Equal(record, Profile.UpdateLevelResult(0, 0, LS.Complete + stars, score, out opened, out recordUpdated));
			Assert.Equal(updated, recordUpdated);
			// Restarting before reading shows that the result was saved and not just held in
			// memory.
			g.Restart();
			Assert.Equal(keptScore, Profile.GetLevelInfo(0, 0).Score);
			Assert.Equal(LS.Complete + keptStars, Profile.GetLevelInfo(0, 0).Status);
		}
	}

	[Fact]
	public void ACompletedLevelOpensTheNextAndTheThemesLastOneAsksToShowTheClosedTheme()
	{
		using (Game g = new Game())
		{
			int opened;
			bool updated;
			// Level 0,0 is set to Opened with no score so that level 0,1 can be checked while it
			// is still closed.
			Profile.UpdateLevelResult(0, 0, LS.Opened, 0, out opened, out updated);
			Assert.Equal(LS.Closed, Profile.GetLevelInfo(0, 1).Status);
			Result(0, 0, 0, 100);
			Assert.Equal(LS.Opened, Profile.GetLevelInfo(0, 1).Status);
			Assert.False(Profile.NeedToShowClosedTheme);
			Result(0, 1, 0, 100);
			// Completing level 0,1, the theme's last level, is what sets NeedToShowClosedTheme.
			Assert.True(Profile.NeedToShowClosedTheme);
			g.Restart();
			Assert.Equal(LS.Complete, Profile.GetLevelInfo(0, 1).Status);
		}
	}

	[Theory]
	[InlineData(1, 0, -1, "0")]
	[InlineData(1, 1, -1, "01")]
	[InlineData(3, 1, -1, "012")]
	[InlineData(1, 0, 3, "03")]		// a bought theme opens with the next stars
	public void ThemesOpenWithTheirStarsOrWhenBought(int stars1, int stars2, int bought, string open)
	{
		// The total stars over the two levels open the themes in turn: 2 stars open theme 1 and 4
		// open theme 2; a bought theme is opened by the first result after the purchase.
		using (Game g = new Game())
		{
			if (bought >= 0)
				PlayerPrefs.SetInt("ThemePurchased" + bought, 1);
			Result(0, 0, stars1, 100);
			Result(0, 1, stars2, 100);
			string opened = "";
			for (int t = 0; t < 5; t++)
				if (Profile.GetThemeStatus(t) == ProfileManScript.ThemeStatus.Opened)
					opened += t;
			Assert.Equal(open, opened);
			// The last character of the expected string is the highest open theme, e.g. "012"
			// gives 2; theme 0 alone gives -1 as the index of a new theme to show.
			int last = open[open.Length - 1] - '0';
			Assert.Equal(last > 0 ? last : -1, Profile.NewThemeShowingIndex);
			if (last > 0)
				Assert.Equal(LS.Opened, Profile.GetLevelInfo(last, 0).Status);
		}
	}

	[Fact]
	public void TheTrophyLevelOpensWhenAllItsObjectsAreCollectedAndKeepsItsBestStars()
	{
		using (Game g = new Game())
		{
			// With only one of the two forest trophies collected, the trophy level stays closed.
			Profile.SetTrophy(0, BackObjectsListScript.Types.Forest_Bee, true);
			Assert.Equal(LS.Closed, Profile.GetTrophyLevel(0).Status);
			Profile.SetTrophy(0, BackObjectsListScript.Types.Forest_Butterfly, true);
			Assert.Equal(LS.Opened, Profile.GetTrophyLevel(0).Status);
			Assert.Equal(2, Profile.Theme_GetItemsCollected(0));

			GameManScript.Instance.EnterTrophyLevel(0);
			g.WaitFor("Hud");
			Assert.True(GameManScript.Instance.InTrophyLevel());
			// A score of 100000 earns three stars; ending again with 0 does not lower the stars or
			// the kept score.
			GameManScript.Instance.LevelPreEnd(100000);
			Assert.Equal(LS.CompleteStar3, Profile.GetTrophyLevel(0).Status);
			GameManScript.Instance.LevelPreEnd(0);
			Assert.Equal(LS.CompleteStar3, Profile.GetTrophyLevel(0).Status);
			Assert.Equal(100000, Profile.GetTrophyLevel(0).Score);
			g.Restart();
			Assert.Equal(LS.CompleteStar3, Profile.GetTrophyLevel(0).Status);
			// After the restart the trophy level's score is the whole of the total score, since no
			// other level has one.
			Assert.Equal(100000, Profile.GetTotalScore());
		}
	}

	// level_1_1 scores its stars from 180, 500 and 900
	[Theory]
	[InlineData(0, 0)]
	[InlineData(179, 0)]
	[InlineData(180, 1)]
	[InlineData(899, 2)]
	[InlineData(900, 3)]
	[InlineData(5000, 3)]
	public void StarsComeFromTheLevelsStarScores(int score, int stars)
	{
		using (Game g = new Game())
		{
			g.Play(0, 0);
			GameManScript.Instance.LevelPreEnd(score);
			Assert.Equal(stars, GameManScript.Instance.LevelStars);
			Assert.Equal(LS.Complete + stars, Profile.GetLevelInfo(0, 0).Status);
		}
	}

	[Theory]
	[InlineData(2, false, "GameOver")]
	[InlineData(3, false, "SkipLevel")]
	[InlineData(5, true, "GameOver")]	// completed before: Next instead of a skip
	public void ASkipIsOfferedAfterRestartsOfALevelNeverCompleted(int restarts, bool completed, string state)
	{
		using (Game g = new Game())
		{
			// A row that completed the level earlier stores a one-star result of 200 before the
			// restarts are added.
			if (completed)
				Result(0, 0, 1, 200);
			for (int i = 0; i < restarts; i++)
				Profile.IncLevelRestart(0, 0);
			g.Play(0, 0);
			// ThrowAll uses up every ball, ending the level without completing it.
			g.ThrowAll(0);
			Assert.Equal(state, g.State);
			// The NextBtn button is shown only when the level was completed before.
			Assert.Equal(completed, g.Screen.Contains("button NextBtn\n"));
		}
	}

	[Theory]
	[InlineData(0, false, "Hud", "level_1_2")]
	[InlineData(0, true, "LevelSelect", "menu")]	// the next level still closed
	[InlineData(1, false, "ThemeSelect", "menu")]	// the theme's last level
	public void NextLeadsToTheNextOpenLevelElseBackToTheMenus(int level, bool nextClosed, string state, string scene)
	{
		using (Game g = new Game())
		{
			// A result is stored in every row except the one whose next level must stay closed;
			// level 1 needs it so that it can be played.
			if (level == 1 || !nextClosed)
				Result(0, 0, 1, 200);
			g.Play(0, level);
			GameManScript.Instance.NextLevel(false);
			g.Wait(3f);
			Assert.Equal(state, g.State);
			Assert.Equal(scene, Application.loadedLevelName);
		}
	}

	[Fact]
	public void ANewProfileBecomesCurrentAndEachProfileKeepsItsStatistics()
	{
		using (Game g = new Game())
		{
			Profile.GetStats().Cubes = 3;
			// The stats are saved before the new profile is made, so that profile 0 keeps its 3
			// cubes.
			Profile.SaveStats();
			Profile.CreateNewProfile("Second");
			// The new profile gets index 1, becomes current, and starts with its first level open
			// and no cubes.
			Assert.Equal(1, Profile.GetCurrentProfile());
			Assert.Equal(LS.Opened, Profile.GetLevelInfo(0, 0).Status);
			Assert.Equal(0, Profile.GetStats().Cubes);
			Profile.SetCurrentProfile(0);
			Assert.Equal(3, Profile.GetStats().Cubes);
		}
	}

	[Fact]
	public void AnOlderProfileVersionStartsAfreshButKeepsPurchases()
	{
		using (Game g = new Game(false))
		{
			// Version 7 is older than the version the game writes, which is 8.
			PlayerPrefs.SetInt("ProfileVersion", 7);
			PlayerPrefs.SetInt("NumProfiles", 1);
			PlayerPrefs.SetInt("Profile0_Theme0_Level0_Score", 999);
			PlayerPrefs.SetInt("ThemePurchased2", 1);
			g.Restart();
			// On reading the old version the game logs it, moves to version 8 and clears the old
			// score, while the theme 2 purchase keeps that theme open.
			Assert.Contains("incorrect profile version", g.Log);
			Assert.Equal(8, PlayerPrefs.GetInt("ProfileVersion", 0));
			Assert.Equal(0, Profile.GetLevelInfo(0, 0).Score);
			Assert.Equal(1, PlayerPrefs.GetInt("ThemePurchased2", 0));
			Assert.Equal(ProfileManScript.ThemeStatus.Opened, Profile.GetThemeStatus(2));
		}
	}

	[Fact]
	public void ResetKeepsPurchasesAndClearsAchievements()
	{
		using (Game g = new Game())
		{
			PlayerPrefs.SetInt("ThemePurchased1", 1);
			AchieveManScript.Instance.SetAchive(AchieveManScript.EAchieve.Credits);
			Result(0, 0, 3, 900);
			Profile.ClearPlayerData();
			Assert.Equal(1, PlayerPrefs.GetInt("ThemePurchased1", 0));
			// The default of 1 means this check passes only when the reset has written the key as
			// 0, not when it has merely removed it.
			Assert.Equal(0, PlayerPrefs.GetInt("Profile0_Achieve_Credits", 1));
			Assert.Equal(LS.Opened, Profile.GetLevelInfo(0, 0).Status);
			Assert.Equal(ProfileManScript.ThemeStatus.Opened, Profile.GetThemeStatus(1));
			// Counting how often the achievement is logged shows it can be earned again after the
			// reset.
			int before = Occurrences(g.Log, "AchieveID: Credits");
			AchieveManScript.Instance.SetAchive(AchieveManScript.EAchieve.Credits);
			Assert.Equal(before + 1, Occurrences(g.Log, "AchieveID: Credits"));
		}
	}
}
