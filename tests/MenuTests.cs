// Rules of the menus: where each button and the back key lead, the input lock after a tap, the complete screen's
// and the pause panel's buttons, and the store's paid branch (the failing one is in JobTests.PurchasesAndSignInFailSafe).
using UnityEngine;
using Xunit;
using static Game;

public class MenuTests
{
	/// <summary>
	/// Each row is a space-separated list of taps made in order, with a one-second wait after each,
	/// followed by the state the game must end in; "Play Stats Back" returns to ThemeSelect, so
	/// Back goes to the screen the tap came from.
	/// </summary>
	[Theory]
	[InlineData("Settings Back", "MainMenu")]
	[InlineData("Settings Credits", "Credits")]
	[InlineData("Settings Credits Back", "Settings")]
	[InlineData("Play Stats", "Statistic")]
	[InlineData("Play Stats Back", "ThemeSelect")]
	[InlineData("Play TrophyRoom", "TrophyRoom")]
	[InlineData("Play TrophyRoom Back", "ThemeSelect")]
	[InlineData("Play Theme1 Back", "ThemeSelect")]
	public void MenuButtonsLeadWhereTheySay(string taps, string state)
	{
		using (Game g = new Game())
		{
			// Split(' ') turns a row such as "Settings Credits Back" into three taps, made in the
			// order written.
			foreach (string name in taps.Split(' '))
				g.Tap(name, 1f);
			Assert.Equal(state, g.State);
		}
	}

	/// <summary>
	/// Each row gives the taps that open a menu and the state one Escape press must lead to from
	/// there.
	/// </summary>
	[Theory]
	[InlineData("Play", "MainMenu")]
	[InlineData("Play Theme1", "ThemeSelect")]
	[InlineData("Settings", "MainMenu")]
	[InlineData("Settings Credits", "Settings")]
	[InlineData("Play TrophyRoom", "ThemeSelect")]
	public void TheBackKeyLeavesAMenuOnAndroidOnly(string taps, string state)
	{
		using (Game g = new Game())
		{
			foreach (string name in taps.Split(' '))
				g.Tap(name, 1f);
			// The state shown before Escape is kept so the iPhone press can be checked against it.
			string shown = g.State;
			// The same Escape is tried on iPhone first, where it must change nothing, and then on
			// Android, where it must go back.
			Application.SetPlatform(RuntimePlatform.IPhonePlayer);
			g.Host.KeyEscape();
			g.Wait(1f);
			Assert.Equal(shown, g.State);
			Application.SetPlatform(RuntimePlatform.Android);
			g.Host.KeyEscape();
			g.Wait(1f);
			Assert.Equal(state, g.State);
		}
	}

	/// <summary>
	/// Host.Tap returns whether the tap was accepted, so a refused tap can be seen directly.
	/// </summary>
	[Fact]
	public void InputIsLockedForAMomentAfterAMenuTap()
	{
		using (Game g = new Game())
		{
			Assert.True(g.Host.Tap("Settings"));
			// A second tap straight after the first, with no wait, is refused while the menu is
			// locked.
			Assert.False(g.Host.Tap("Back"));
			// After one second the lock is over, and Settings is still the state because the
			// refused Back did nothing.
			g.Wait(1f);
			Assert.Equal("Settings", g.State);
			Assert.True(g.Host.Tap("Back"));
			g.Wait(1f);
			Assert.Equal("MainMenu", g.State);
		}
	}

	/// <summary>
	/// Only RestartBtn adds to level 0,0's RestartsCount; Next loads level_1_2 and LevelSelectBtn
	/// goes back to the "menu" scene.
	/// </summary>
	[Theory]
	[InlineData("NextBtn", "Hud", "level_1_2", 0)]
	[InlineData("RestartBtn", "Hud", "level_1_1", 1)]
	[InlineData("LevelSelectBtn", "LevelSelect", "menu", 0)]
	public void CompleteScreenButtonsLeadOn(string button, string state, string scene, int restarts)
	{
		using (Game g = new Game())
		{
			// The three-second wait gives the complete screen time to appear before the button is
			// tapped.
			g.CompleteFirstLevel();
			g.Wait(3f);
			g.Tap(button, 3f);
			Assert.Equal(state, g.State);
			Assert.Equal(scene, Application.loadedLevelName);
			Assert.Equal(restarts, Profile.GetLevelInfo(0, 0).RestartsCount);
		}
	}

	/// <summary>
	/// Each row gives the pause button, the state it leads to, whether the level restarts in its
	/// tutorial, and the restarts counted.
	/// </summary>
	[Theory]
	[InlineData("RestartBtn", "Hud", false, 1)]
	[InlineData("HelpBtn", "Hud", true, 1)]
	[InlineData("LevelSelectBtn", "LevelSelect", false, 0)]
	public void PauseButtonsLeaveThePause(string button, string state, bool tutorial, int restarts)
	{
		using (Game g = new Game())
		{
			g.Play(0, 0);
			// The short wait lets the pause panel open before one of its buttons is tapped.
			g.Tap("PauseBtn", 0.2f);
			g.Tap(button, 3f);
			Assert.Equal(state, g.State);
			// Leaving the pause must bring time back to its normal rate of 1.
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(tutorial, LevelScript.Instance != null && LevelScript.Instance.m_TutorialState);
			Assert.Equal(restarts, Profile.GetLevelInfo(0, 0).RestartsCount);
			// Only leaving for LevelSelect sets the EscapeFromLevel achievement key to 1; the two
			// other buttons leave it at its default of 0.
			Assert.Equal(state == "LevelSelect" ? 1 : 0, PlayerPrefs.GetInt("Profile0_Achieve_EscapeFromLevel", 0));
		}
	}

	// where payments can be made a locked theme offers to buy it (or all themes); a purchase opens and enters it
	[Theory]
	[InlineData("BuyTheme", "01")]
	[InlineData("BuyAllThemes", "01234")]
	public void APaidStoreSellsThemesFromTheLockedThemesPanel(string button, string open)
	{
		using (Game g = new Game(false))
		{
			// The paid-answer flag is set before the restart that begins the run.
			INABManager.TestStoreAnswersPaid = true;
			g.Restart();
			g.Tap("Play", 1f);
			// The list is scrolled one step so that Theme2 can be tapped.
			g.Host.Scroll("ThemeList", 1);
			g.Tap("Theme2", 0.2f);
			Assert.Equal("$0.99", g.Text("BuyThemePrice"));
			g.Tap(button, 2f);
			// Each theme index 0 to 4 whose status is Opened is appended to a string, so "01"
			// means themes 0 and 1 are open.
			string opened = "";
			for (int t = 0; t < 5; t++)
				if (Profile.GetThemeStatus(t) == ProfileManScript.ThemeStatus.Opened)
					opened += t;
			Assert.Equal(open, opened);
			Assert.Equal("LevelSelect", g.State);
			// After either purchase the game goes on into the bought theme, which is index 1.
			Assert.Equal(1, GameManScript.Instance.CurrentTheme);

			// A second restart leads to Settings, where Restore must report that the purchases
			// came back.
			g.Restart();
			g.Tap("Settings", 1f);
			g.Tap("Restore", 0.5f);
			Assert.Equal("Purchases restored", g.Text("RestoreComplete"));
		}
	}
}
