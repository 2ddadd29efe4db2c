// One short test per feature of the game: each plays it through the example's scenes and the host's commands,
// and asserts what the player sees or what the profile keeps.
using System;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>
/// Each test builds its own Game in a using block. Its Dispose resets the engine, deletes the temp
/// prefs file and fails the test if the shared log holds "Exception:". The assembly attribute in
/// Game.cs disables parallel runs.
/// </summary>
public class JobTests
{
	[Fact]
	public void StartCreatesTheProfileShowsTheMainMenuAndPlaysMusic()
	{
		using (Game g = new Game())
		{
			// Screen is the host's text print of the scene, headed by "== <state> scene <name>"
			// and followed by one line per button, text, bar or list.
			Assert.StartsWith("== MainMenu scene menu\n", g.Screen);
			foreach (string b in new[] { "Play_English", "Settings", "Achievements", "Leaderboard", "Facebook", "Twitter" })
				Assert.Contains("button " + b + "\n", g.Screen);
			Assert.Equal("Play", g.Text("PlayCaption"));
			// The first start creates exactly one profile in the new prefs file.
			Assert.Equal(1, PlayerPrefs.GetInt("NumProfiles", 0));
			AudioSource music = SoundManScript.GetInstance().GetComponent<AudioSource>();
			Assert.Equal("menu", music.clip.name);
			Assert.True(music.isPlaying);

			g.Restart();
			Assert.Equal("MainMenu", g.State);
			Assert.Equal(1, PlayerPrefs.GetInt("NumProfiles", 0));
			// Restart keeps the same log and prefs file. Only one of the two starts logs the
			// profile version message, and no second profile is created.
			Assert.Equal(1, Occurrences(g.Log, "incorrect profile version"));
		}
	}

	[Fact]
	public void ThemeSelectShowsStarsLockedThemesAndLeadsOnAndBack()
	{
		using (Game g = new Game())
		{
			g.Tap("Play", 1f);
			Assert.Equal("ThemeSelect", g.State);
			// The totals line counts stars over all themes. Theme one is unlocked, so its lock
			// caption is hidden and Text returns null.
			Assert.Equal("0/33", g.Text("Stars"));
			Assert.Null(g.Text("ThemeLocked1"));
			Assert.Equal("Locked", g.Text("ThemeLocked2"));
			Assert.Equal("10", g.Text("ThemeOpensAt5"));

			// Scroll moves the theme list to the item at index 1 so its button can be tapped.
			Assert.True(g.Host.Scroll("ThemeList", 1));
			g.Tap("Theme2");
			Assert.Equal("2", g.Text("NeedStars"));
			// The locked theme's panel asks for two stars and offers no purchase button.
			Assert.DoesNotContain("button BuyTheme", g.Screen);
			g.Tap("Close");
			Assert.Null(g.Text("NeedStars"));

			Assert.True(g.Host.Scroll("ThemeList", 0));
			g.Tap("Theme1", 1f);
			Assert.Equal("LevelSelect", g.State);
			g.Tap("Back", 1f);
			Assert.Equal("ThemeSelect", g.State);
			g.Tap("Back", 1f);
			Assert.Equal("MainMenu", g.State);
		}
	}

	[Fact]
	public void LevelSelectShowsLevelsByStatusAndOpensOnlyOpenOnes()
	{
		using (Game g = new Game())
		{
			g.Tap("Play", 1f);
			g.Tap("Theme1", 1.5f);
			Assert.Equal("0/6", g.Text("ThemeStars"));
			// The exact slice of the print lists buttons in order. Level 1 is open and level 2 is
			// locked.
			Assert.Contains("button 1\ntext LevelNumber: 1\ntext LevelStatus: open\nbutton 2\ntext LevelNumber: 2\ntext LevelStatus: locked\n", g.Screen);

			// Tapping a locked level leaves the player on level select.
			g.Tap("2", 1.5f);
			Assert.Equal("LevelSelect", g.State);
			g.Tap("1", 3f);
			Assert.StartsWith("== Hud scene level_1_1\n", g.Screen);
		}
	}

	[Fact]
	public void PlayShowsTheHudAndADragThrowsTheBallThatKnocksOutABlock()
	{
		using (Game g = new Game())
		{
			// Play double-clicks through the tutorial, so the ball is ready for a throw.
			g.Play(0, 0);
			Assert.Equal("1", g.Text("LevelText"));
			Assert.Equal("0", g.Text("ScoreText"));
			Assert.Equal("4", g.Text("BallsLeft"));
			Assert.Contains("bar StarProgress: 0\n", g.Screen);
			GameObject ball = GameObject.FindWithTag("Ball");
			Assert.Equal(Vector3.one, ball.transform.localScale);

			g.Host.Drag(160, 150, 160, 300, 0.2f);
			// The thrown ball is retagged as soon as the drag ends. FindWithTag("Ball") below can
			// only find the next ball.
			Assert.Equal("BallAsBlock", ball.tag);
			GameObject next = null;
			// Up to 180 frames, three seconds at the 60 frames a second that Game.WaitFor also
			// assumes.
			for (int i = 0; i < 180 && next == null; i++)
			{
				Engine.Frame();
				next = GameObject.FindWithTag("Ball");
			}
			// The next ball appears below half size and reaches full scale within 0.6 seconds.
			Assert.True(next.transform.localScale.x < 0.5f);
			g.Wait(0.6f);
			Assert.Equal(Vector3.one, next.transform.localScale);
			Assert.Null(GameObject.Find("WoodCube2"));
			Assert.Equal(2, g.Count("Block"));
			// One cube knocked out: score 100, two blocks left, the star bar at 0.19 and one ball
			// fewer.
			Assert.Equal("100", g.Text("ScoreText"));
			Assert.Contains("bar StarProgress: 0.19\n", g.Screen);
			Assert.Equal("3", g.Text("BallsLeft"));
		}
	}

	[Fact]
	public void CompleteScreenCountsTheScoreShowsStarsAndOpensTheNextLevel()
	{
		using (Game g = new Game())
		{
			g.CompleteFirstLevel();
			// The complete screen starts counting the score from 0 and is still counting after a
			// second.
			Assert.Equal("0", g.Text("NewScoreValue"));
			g.Wait(1f);
			int counting = int.Parse(g.Text("NewScoreValue"));
			Assert.InRange(counting, 1, 699);
			g.Wait(2f);
			Assert.Equal("700", g.Text("NewScoreValue"));
			Assert.Equal("700", g.Text("BestScoreValue"));
			Assert.Equal(2, Occurrences(g.Screen, "text Star: star\n"));
			Assert.Equal(1, Occurrences(g.Screen, "text Star: no star\n"));
			Assert.Equal("New record!", g.Text("NewRecord"));
			// The first level's two stars match the two stars that theme 2's panel asked for, so
			// the second theme opens along with level 2.
			Assert.Equal("New theme opened!", g.Text("NewThemeOpened"));
			Assert.Equal(ProfileManScript.LevelStatus.CompleteStar2, Profile.GetLevelInfo(0, 0).Status);
			Assert.Equal(ProfileManScript.LevelStatus.Opened, Profile.GetLevelInfo(0, 1).Status);
			Assert.Equal(ProfileManScript.ThemeStatus.Opened, Profile.GetThemeStatus(1));

			g.Tap("NextBtn", 3f);
			Assert.StartsWith("== Hud scene level_1_2\n", g.Screen);
			Assert.Equal("2", g.Text("LevelText"));
		}
	}

	[Fact]
	public void GameOverOffersRestartAndAfterRepeatedFailsASkip()
	{
		using (Game g = new Game())
		{
			g.Play(0, 0);
			// Throws aimed at screen x 0 miss every cube until the balls run out.
			g.ThrowAll(0);
			Assert.Equal("GameOver", g.State);
			Assert.Contains("button RestartBtn\n", g.Screen);
			Assert.Contains("button LevelSelectBtn\n", g.Screen);
			Assert.DoesNotContain("button NextBtn", g.Screen);

			g.Tap("RestartBtn", 3f);
			for (int i = 0; i < 2; i++)
			{
				g.Wait(1f);
				// Two restarts from the HUD pause panel follow the game over's restart, each after
				// a second in the level.
				g.Tap("HudRestartBtn", 3f);
			}
			g.ThrowAll(0);
			// After these repeated fails, the next failed play offers SkipLevel instead of
			// GameOver.
			Assert.Equal("SkipLevel", g.State);
			g.Tap("SkipBtn", 3f);
			Assert.StartsWith("== Hud scene level_1_2\n", g.Screen);
			// Skipping marks the level Complete without stars and goes straight to level 2.
			Assert.Equal(ProfileManScript.LevelStatus.Complete, Profile.GetLevelInfo(0, 0).Status);
		}
	}

	[Fact]
	public void PauseStopsTheGameAndShowsThePanelUntilPlay()
	{
		using (Game g = new Game())
		{
			g.Play(0, 0);
			g.Tap("PauseBtn", 0.2f);
			// Pausing sets Time.timeScale to 0, so a second of waiting adds no played time.
			Assert.Equal(0f, UnityEngine.Time.timeScale);
			foreach (string b in new[] { "PlayBtn", "RestartBtn", "HelpBtn", "LevelSelectBtn", "SfxOnBtn", "MusicOnBtn" })
				Assert.Contains("button " + b + "\n", g.Screen);
			Assert.DoesNotContain("button PauseBtn", g.Screen);
			float played = Profile.GetStats().TimePlayed;
			g.Wait(1f);
			Assert.Equal(played, Profile.GetStats().TimePlayed);

			g.Tap("MusicOnBtn", 0.1f);
			Assert.Contains("button MusicOffBtn\n", g.Screen);
			Assert.True(SoundManScript.GetInstance().MusicMuted);

			g.Tap("PlayBtn");
			Assert.Equal(1f, UnityEngine.Time.timeScale);
			Assert.Contains("button PauseBtn\n", g.Screen);
			// Resuming restores the time scale and the played time grows again.
			Assert.True(Profile.GetStats().TimePlayed > played);
		}
	}

	[Fact]
	public void SpecialBallsComeFromTheListAndABonusBlockGivesItsBonus()
	{
		using (Game g = new Game())
		{
			g.CompleteFirstLevel();
			g.Tap("NextBtn", 3f);
			// Level 2 starts with a HeavyBall and, after the throw, offers a BigBall.
			Assert.Contains("object HeavyBall Ball at", g.Screen);
			// A throw at x 40 knocks out WoodCube1, the bonus block, which shows "Score bonus!"
			// and brings the score to 310.
			g.Throw(40);
			Assert.Equal("Score bonus!", g.Text("MsgText"));
			Assert.Null(GameObject.Find("WoodCube1"));
			Assert.Equal("310", g.Text("ScoreText"));
			Assert.Contains("object BigBall Ball at", g.Screen);
		}
	}

	[Fact]
	public void ThrowsShowTheirMessagesAndCountIntoTheStatistics()
	{
		using (Game g = new Game())
		{
			g.Play(0, 0);
			g.Throw(90);
			g.Throw(160);
			g.Throw(230);
			// The third throw clears the last cubes and is not the first throw, so it is a lucky
			// shot.
			Assert.Equal("Lucky shot!", g.Text("MsgText"));
			g.WaitFor("LevelComplete");
			string stats = "Profile0_Stats_";
			Assert.Equal(3, PlayerPrefs.GetInt(stats + "BlocksDestroyed", 0));
			Assert.Equal(3, PlayerPrefs.GetInt(stats + "Cubes", 0));
			Assert.Equal(0, PlayerPrefs.GetInt(stats + "BallBadShots", 0));
			int thrown = PlayerPrefs.GetInt(stats + "BallThrown", 0);
			// At least three throws are counted, and all of them are simple balls, so both keys
			// hold the same number.
			Assert.True(thrown >= 3);
			Assert.Equal(thrown, PlayerPrefs.GetInt(stats + "SimpleBalls", 0));
		}
	}

	[Fact]
	public void HitObjectIsCollectedAndShownInTheTrophyRoomWhichOpensItsLevel()
	{
		using (Game g = new Game())
		{
			g.Play(0, 0);
			// ThrowAtFlying waits up to 900 frames for the bee to pass x -1.25, then throws high.
			g.ThrowAtFlying("Forest_Bee");
			Assert.Equal("Object collected!", g.Text("MsgText"));
			g.Throw(90);
			g.Throw(160);
			g.Throw(230);
			g.WaitFor("LevelComplete");
			// The complete screen names the object collected in this play.
			Assert.Equal("Forest_Bee", g.Text("ObjectName"));
			g.Wait(2f);
			g.Tap("LevelSelectBtn", 2f);
			// Back from level select waits six seconds before the theme list's TrophyRoom button
			// is tapped.
			g.Tap("Back", 6f);
			g.Tap("TrophyRoom", 1f);
			Assert.Equal("Forest_Bee: collected", g.Text("Forest_BeeCaption"));
			Assert.Equal("Forest_Butterfly: missing", g.Text("Forest_Butterfly_MissingCaption"));
			// With only the bee collected, the trophy level stays locked.
			Assert.Equal("trophy level: locked", g.Text("TrophyLevelStatus"));

			Profile.SetTrophy(0, BackObjectsListScript.Types.Forest_Butterfly, true);
			g.Tap("Back", 1f);
			g.Tap("TrophyRoom", 1f);
			// After the butterfly is also marked collected in the profile, reopening the room
			// shows the trophy level open. Its button "0" starts level_trophy_1.
			Assert.Equal("trophy level: open", g.Text("TrophyLevelStatus"));
			g.Tap("0", 3f);
			Assert.StartsWith("== Hud scene level_trophy_1\n", g.Screen);
		}
	}

	[Fact]
	public void AchievementPopsUpInALevelAndIsEarnedOnce()
	{
		using (Game g = new Game())
		{
			g.Play(0, 0);
			g.Throw(160, 1f);
			// A ball that flies for one second over the table earns BackWall. Its popup text shows
			// and the profile key is stored.
			Assert.Equal("Over the table!", g.Text("AchText"));
			Assert.Equal(1, PlayerPrefs.GetInt("Profile0_Achieve_BackWall", 0));
			g.Wait(3f);
			g.Throw(160, 3f);
			// The same throw again shows no popup and logs no second AchieveID line.
			Assert.Null(g.Text("AchText"));
			Assert.Equal(1, Occurrences(g.Log, "AchieveID: BackWall"));
		}
	}

	[Fact]
	public void StatisticsScreenShowsEveryStatisticOfTheProfile()
	{
		using (Game g = new Game())
		{
			g.CompleteFirstLevel();
			g.Wait(2f);
			g.Tap("LevelSelectBtn", 2f);
			g.Tap("Back", 6f);
			g.Tap("Stats", 1f);
			Assert.Equal("Statistic", g.State);
			// One StatName line appears per value of GUIStatsMenuScript.Stat.
			Assert.Equal(Enum.GetValues(typeof(GUIStatsMenuScript.Stat)).Length, Occurrences(g.Screen, "text StatName: "));
			// Replace turns "Cubes: 3" into the expected pair "text StatName: Cubes\ntext
			// StatValue: 3\n". Hit rating is 100% because all three throws were good.
			foreach (string stat in new[] { "Total score: 700", "Total stars: 2", "Blocks destroyed: 3", "Cubes: 3", "Hit rating: 100%", "Boxes: 0" })
				Assert.Contains("text StatName: " + stat.Replace(": ", "\ntext StatValue: ") + "\n", g.Screen);
		}
	}

	[Fact]
	public void SettingsKeepSoundResetWithConfirmationAndRestoreFails()
	{
		using (Game g = new Game())
		{
			g.CompleteFirstLevel();
			g.Wait(2f);
			g.Tap("LevelSelectBtn", 2f);
			g.Tap("Back", 6f);
			g.Tap("Back", 1f);
			g.Tap("Settings", 1f);
			Assert.Equal("Settings", g.State);
			g.Tap("SoundOn", 0.1f);
			Assert.Contains("button SoundOff\n", g.Screen);
			// Muting sound is stored per profile under Profile0_SfxMuted.
			Assert.Equal(1, PlayerPrefs.GetInt("Profile0_SfxMuted", 0));

			g.Tap("ResetGame", 0.1f);
			Assert.Equal("All progress will be lost. Are you sure?", g.Text("ResetSure"));
			g.Tap("No", 0.1f);
			Assert.Equal(ProfileManScript.LevelStatus.CompleteStar2, Profile.GetLevelInfo(0, 0).Status);
			g.Tap("ResetGame", 0.1f);
			g.Tap("Yes", 0.1f);
			// "Yes" resets the progress: level 1 open again and theme 2 closed. The muted sound
			// survives the reset.
			Assert.Equal(ProfileManScript.LevelStatus.Opened, Profile.GetLevelInfo(0, 0).Status);
			Assert.Equal(ProfileManScript.ThemeStatus.Closed, Profile.GetThemeStatus(1));
			Assert.True(SoundManScript.GetInstance().SfxMuted);
			Assert.Contains("button SoundOff\n", g.Screen);

			g.Tap("Restore", 0.1f);
			// Restore fails with no store, and Ok returns to the settings buttons.
			Assert.Equal("Restore failed", g.Text("RestoreFailed"));
			g.Tap("Ok", 0.1f);
			Assert.Contains("button ResetGame\n", g.Screen);
		}
	}

	[Fact]
	public void CreditsListFromItsDataScrollsByItselfAndLoops()
	{
		using (Game g = new Game())
		{
			g.Tap("Settings", 1f);
			g.Tap("Credits", 0.5f);
			Assert.Equal("Credits", g.State);
			UIScrollList list = GameObject.Find("CreditsList").GetComponent<UIScrollList>();
			TextAsset data = Resources.Load("Data/Credits") as TextAsset;
			// The list holds one row per line of the Data/Credits text asset.
			Assert.Equal(data.text.Trim().Split('\n').Length, list.Count);
			Assert.Equal("Cannonball", g.Text("CreditsTitleText"));
			Assert.Contains("list CreditsList at 0\n", g.Screen);
			g.Wait(3f);
			float scrolled = list.ScrollPosition;
			Assert.True(scrolled > 0f);
			g.Wait(10f);
			// After ten more seconds the position is back below the earlier one, so the list
			// restarted from the top.
			Assert.True(list.ScrollPosition < scrolled);
		}
	}

	[Fact]
	public void TextsAndLocalizedButtonsFollowTheChosenLanguage()
	{
		using (Game g = new Game())
		{
			g.Tap("Settings", 1f);
			g.Tap("Language", 0.5f);
			// The Language button switches the texts to Russian, both in the settings scene and in
			// later scenes.
			Assert.Equal("Настройки", g.Text("SettingsTitle"));
			g.Tap("Back", 1f);
			Assert.Equal("Настройки", g.Text("SettingsCaption"));
			g.Tap("Play", 1f);
			Assert.Equal("Назад", g.Text("BackCaption"));

			g.Restart();
			// The language is kept across a restart, which also changes the main menu's Play
			// button name.
			Assert.Contains("button Play_Russian\n", g.Screen);
			Assert.Equal("Играть", g.Text("PlayCaption"));
		}
	}

	[Fact]
	public void TutorialPlaysOnceStepsOnATapEndsOnADoubleTapAndReplaysFromHelp()
	{
		using (Game g = new Game())
		{
			g.Tap("Play", 1f);
			g.Tap("Theme1", 1.5f);
			// Host.Tap is used instead of Play so the tutorial is not skipped.
			Assert.True(g.Host.Tap("1"));
			g.WaitFor("Hud");
			Assert.True(LevelScript.Instance.m_TutorialState);
			g.Wait(1.8f);
			Assert.Equal("Touch the ball and drag it to aim", g.Text("TutorialHint"));
			GameObject ball = LevelScript.Instance.BallObject;
			g.Wait(0.6f);
			Assert.True(ball.transform.position.y > 1.6f);
			// A single click during the tutorial throws the ball, but the tutorial goes on with
			// the panda's Replica animation. It ends on its own within four seconds and is stored
			// as shown.
			g.Host.Click(10, 10);
			Assert.Equal("BallAsBlock", ball.tag);
			g.Wait(0.2f);
			Assert.True(LevelScript.Instance.m_TutorialState);
			Assert.Equal("Replica", GameObject.Find("PandaSprite").GetComponent<SuperSprite>().AnimName);
			g.Wait(4f);
			Assert.False(LevelScript.Instance.m_TutorialState);
			Assert.True(Profile.IsTutorialShown(0, 0));

			g.Tap("PauseBtn", 0.2f);
			Assert.True(g.Host.Tap("HelpBtn"));
			// Help reloads the level. LevelScript.Instance can be null meanwhile, so it is checked
			// before its tutorial flag.
			for (int i = 0; i < 300 && !(LevelScript.Instance != null && LevelScript.Instance.m_TutorialState); i++)
				Engine.Frame();
			Assert.True(LevelScript.Instance.m_TutorialState);
			g.Wait(0.5f);
			g.Host.Click(10, 10);
			g.Host.Click(10, 10);
			Assert.False(LevelScript.Instance.m_TutorialState);
		}
	}

	[Fact]
	public void PurchasesAndSignInFailSafe()
	{
		using (Game g = new Game())
		{
			g.Tap("Achievements", 0.1f);
			g.Tap("Leaderboard", 0.1f);
			Assert.Equal("MainMenu", g.State);
			// At this point the log holds three failed sign-ins, and the menu stays on MainMenu.
			Assert.Equal(3, Occurrences(g.Log, "Gpg SignIn: no sign-in service"));

			InAppManagerScript store = InAppManagerScript.Instance;
			Assert.False(store.CanMakePayments);
			bool? bought = null, all = null;
			store.BuyOneTheme(1, ok => bought = ok);
			store.BuyAllThemes(ok => all = ok);
			// Both purchase callbacks have already run with false. The nullable would be null, and
			// .Value would throw, if they had not been called.
			Assert.False(bought.Value);
			Assert.False(all.Value);
			Assert.Equal(ProfileManScript.ThemeStatus.Closed, Profile.GetThemeStatus(1));

			g.Tap("Settings", 1f);
			g.Tap("Restore", 0.5f);
			Assert.Equal("Restore failed", g.Text("RestoreFailed"));
			Assert.DoesNotContain("Exception", g.Log);
		}
	}

	[Fact]
	public void ProgressAndSettingsSurviveARestart()
	{
		using (Game g = new Game())
		{
			g.CompleteFirstLevel();
			// A value set directly on the profile's stats must also survive the restart.
			Profile.GetStats().StrikeCount = 1;
			g.Wait(3f);
			g.Tap("NextBtn", 3f);
			g.Tap("PauseBtn", 0.2f);
			g.Tap("MusicOnBtn", 0.1f);

			g.Restart();
			Assert.True(SoundManScript.GetInstance().MusicMuted);
			g.Tap("Play", 6f);
			// Two stars open theme 2, and its lock caption is gone after the restart.
			Assert.Equal("2/33", g.Text("Stars"));
			Assert.Null(g.Text("ThemeLocked2"));
			g.Host.Scroll("ThemeList", 0);
			g.Tap("Theme1", 1.5f);
			// The level list shows level 1 with two stars and level 2 open, read back from the
			// prefs file.
			Assert.Contains("button 1\ntext LevelNumber: 1\ntext LevelStatus: 2 stars\nbutton 2\ntext LevelNumber: 2\ntext LevelStatus: open\n", g.Screen);
			Assert.Equal(700, Profile.GetTotalScore());
			Assert.Equal(3, Profile.GetStats().Cubes);
			Assert.Equal(1, Profile.GetStats().StrikeCount);
		}
	}

	[Theory]
	[InlineData(480, 800, 18f)]
	[InlineData(720, 1280, 26f)]
	public void CameraAndAndroidFixesAdaptToTheScreen(int width, int height, float starsFont)
	{
		using (Game g = new Game(true, width, height))
		{
			// The camera's field of view is widened from 60 for these screen sizes. The stars font
			// size follows the screen: 18 at 480x800 and 26 at 720x1280.
			Assert.Contains("change fov: 60 => ", g.Log);
			Assert.True(Camera.main.fov > 60f);
			g.Tap("Play", 1f);
			Assert.Equal(starsFont, GameObject.Find("Stars").GetComponent<SpriteText>().characterSize);
			// the theme's material on the level atlas' texture: both get it
			ContentSwitchManScript.MaterialInfo level = ContentSwitchManScript.Instance.LevelMaterials[0];
			ContentSwitchManScript.MaterialInfo theme = ContentSwitchManScript.Instance.ThemeSpecificMaterials[0].MaterialsInfo[0];
			theme.TexturePathSD = level.TexturePathSD;
			theme.TexturePathHD = level.TexturePathHD;
			theme.TexturePathSuperHD = level.TexturePathSuperHD;
			g.Tap("Theme1", 1.5f);
			g.Tap("1", 3f);
			Assert.True(Camera.main.fov > 60f);
			Assert.NotNull(level.Material.mainTexture);
			// Once the theme's material uses the level's texture paths, loading the level gives
			// both materials the same texture.
			Assert.Same(level.Material.mainTexture, theme.Material.mainTexture);
			EZScreenPlacement pause = GameObject.Find("PauseBtn").GetComponent<EZScreenPlacement>();
			// The pause button is placed past x 300 and y 460.
			Assert.True(pause.screenPos.x > 300f && pause.screenPos.y > 460f);
		}
	}

	[Fact]
	public void PoseFixMovesOnceOnANarrowHDScreen()
	{
		// 540x960 is both narrow and HD: the Achievements button's x1.1 fix applies once
		using (Game g = new Game(true, 540, 960))
			Assert.Equal(-3.3f, GameObject.Find("Achievements").transform.position.y, 2);
	}

	[Fact]
	public void FadesThePandaAndLevelEffectsRun()
	{
		using (Game g = new Game())
		{
			AudioSource pandaSound = GameObject.Find("Panda").GetComponent<AudioSource>();
			for (int i = 0; i < 12; i++)
			{
				g.Host.Click(160, 240);
				// Each of twelve panda clicks plays the sound named after the animation it shows.
				Assert.Equal("panda_" + pandaSound.GetComponent<SuperSprite>().AnimName, pandaSound.clip.name);
			}
			Assert.Contains("PlayPush", g.Log);

			Assert.True(g.Host.Tap("Play"));
			FadeScript fade = MenuManScript.GetFadeObject();
			// Tapping Play shows the fade's back at once.
			Assert.True(fade.m_Back.gameObject.activeInHierarchy);
			g.Wait(1f);
			g.Tap("Theme1", 1.5f);
			Assert.True(g.Host.Tap("1"));
			bool progressShown = false;
			// The fade object is fetched again every frame because it can change while the level
			// loads. Within 120 frames, its progress bar must show at least once.
			for (int i = 0; i < 120 && g.State != "Hud"; i++)
			{
				Engine.Frame();
				fade = MenuManScript.GetFadeObject();
				progressShown |= fade != null && fade.m_ProgressBar.gameObject.activeInHierarchy;
			}
			Assert.True(progressShown);

			Material sky = GameObject.Find("Background").renderer.material;
			Vector2 offset = sky.mainTextureOffset;
			g.Host.Click(10, 10);
			g.Host.Click(10, 10);
			g.Wait(1f);
			// Once the tutorial is skipped, the background's texture offset moves within a second.
			Assert.NotEqual(offset, sky.mainTextureOffset);

			GameObject ball = LevelScript.Instance.BallObject;
			Renderer shadow = ball.GetComponentInChildren<ShadowScript>().renderer;
			Assert.False(shadow.enabled);
			g.Host.Drag(160, 150, 160, 300, 0.2f);
			// The shadow is hidden before the throw. Up to 60 frames are run until the ball passes
			// z 9, and then the shadow shows at height 0, checked to one decimal.
			for (int i = 0; i < 60 && ball.transform.position.z < 9f; i++)
				Engine.Frame();
			Assert.True(shadow.enabled);
			Assert.Equal(0f, shadow.transform.position.y, 1);
		}
	}

	[Fact]
	public void LevelResultsAndAchievementsAreReported()
	{
		using (Game g = new Game())
		{
			g.CompleteFirstLevel();
			g.Wait(3f);
			g.Tap("NextBtn", 3f);
			Assert.Contains("Reporting level analytics info: \nLevel: 1\n", g.Log);
			// The report for level 1 lists 700 points, two stars and three throws, all of them
			// good.
			Assert.Contains("Scores: 700\nStars: 2\nLevelResult: EndNextLevel\nNumBallThrows: 3\nNumGoodThrows: 3\n", g.Log);
			Assert.Contains("Reporting Achieve analytics info: \nAchieveID: BackWall\nLevel: 1\n", g.Log);

			g.Wait(1f);
			g.Throw();	// a block knocked out: the throw is still open when the level is left
			g.Tap("PauseBtn", 0.2f);
			g.Tap("LevelSelectBtn", 2f);
			Assert.Contains("Level: 2\n", g.Log);
			// Leaving through the pause panel reports GuiLevelSelect. The open throw counts as one
			// good throw, and the exit earns EscapeFromLevel.
			Assert.Contains("LevelResult: GuiLevelSelect\nNumBallThrows: 1\nNumGoodThrows: 1\n", g.Log);
			Assert.Contains("AchieveID: EscapeFromLevel\n", g.Log);
		}
	}
}
