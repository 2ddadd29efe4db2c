// The menu scene and the prefabs it needs, built in code: what the game's Unity scene and prefabs held (art is blank).
// Shared with the level scenes: MenuScene.GameManPrefab (the managers; LevelScript.m_GameManPrefab),
// MenuScene.Themes / TrophyLevel / TrophyItems (what GameManScript lists), MenuScene.FontAsset (a SpriteText font).
using System;
using UnityEngine;
using static Kit;

/// <summary>
/// Builds the menu's prefabs and scenes in code and registers two scene builders with Engine.
/// Register first makes the font assets, the content-switcher prefab and the managers prefab, then
/// passes BuildBoot and Build to Engine.RegisterScene, so those builders run later, when Engine
/// asks for the scenes. The static tables at the top (theme level names, star thresholds, trophy
/// level and items) are read here and by other scenes, and many arrays below are indexed by theme:
/// the star thresholds, per-theme atlases, musics, store keys, theme items and backgrounds. Build
/// then assembles the cameras, the fade object and a MenuContainer that pairs each MenuManScript
/// state with one screen made by a Build* helper.
/// </summary>
public static class MenuScene
{
	// level scene names: level_T_L (theme T=1..5, level L=1..2), and the trophy level
	public static readonly string[][] Themes =
	{
		new[] { "level_1_1", "level_1_2" }, new[] { "level_2_1", "level_2_2" }, new[] { "level_3_1", "level_3_2" },
		new[] { "level_4_1", "level_4_2" }, new[] { "level_5_1", "level_5_2" },
	};
	/// <summary>
	/// Indexed by theme like Themes. BuildGameMan reads StarsToOpen[t] for each t below
	/// Themes.Length, so this array needs at least as many entries as Themes (five each here);
	/// adding a theme without a threshold throws IndexOutOfRangeException.
	/// </summary>
	public static readonly int[] StarsToOpen = { 0, 2, 4, 7, 10 };
	/// <summary>
	/// Goes into GameManScript's single trophy entry together with TrophyItems.
	/// </summary>
	public const string TrophyLevel = "level_trophy_1";
	// the objects to collect (hit flying behind the table) that open the trophy level
	public static readonly BackObjectsListScript.Types[] TrophyItems = { BackObjectsListScript.Types.Forest_Bee, BackObjectsListScript.Types.Forest_Butterfly };
	/// <summary>
	/// Used twice: as the clip at index 0 of SoundMan's music list, and as MusicName of every menu
	/// screen through Menu&lt;T&gt;. Both uses read this one constant, so they always agree.
	/// </summary>
	public const string MenuMusic = "menu";

	/// <summary>
	/// Null until Register has run. Build copies it into MenuContainerScript.m_DebugGameManPrefab,
	/// so the managers prefab must exist before the menu scene is built.
	/// </summary>
	public static GameObject GameManPrefab;				// the managers: GameMan with ProfileMan, MenuMan, SoundMan, ... as children
	/// <summary>
	/// Set by BuildFont during Register.
	/// </summary>
	public static TextAsset FontAsset;					// the font of texts that switch content (FontContentSwitcherScript)

	/// <summary>
	/// The index into this array is also the index of the Play prefab made for that language. Index
	/// 0 gets the "Play" caption, and every other index gets the second caption.
	/// </summary>
	static readonly string[] s_Languages = { "English", "Russian" };

	// Builds the prefabs and registers the menu scene; call after Engine.Reset too.
	public static void Register()
	{
		// The prefabs are built before the scene builders are registered, so GameManPrefab and
		// FontAsset are set by the time Engine runs Build or BuildBoot.
		BuildFont();
		BuildContentSwitcher();
		BuildGameMan();
		Engine.RegisterScene(Scenes.Boot, BuildBoot);
		Engine.RegisterScene(Scenes.Menu, Build);
	}

	/// <summary>
	/// Casts a theme index to the ThemeNames enum and takes its name. An index with no enum member
	/// yields its digits instead, for example "7", so the atlas, music, key and background names
	/// built from it would become digit-based.
	/// </summary>
	static string ThemeName(int t) { return ((BackObjectsListScript.ThemeNames)t).ToString(); }

	static void BuildFont()
	{
		// The shared font asset. Its text is only the face header, and it carries the same name as
		// the per-quality copies registered below.
		FontAsset = new TextAsset("info face=\"MainFont\"");
		FontAsset.name = "MainFont";
		// the content switcher loads the font of the screen's content type from Resources/Fonts/SD|HD|SuperHD/
		foreach (string q in new[] { "SD", "HD", "SuperHD" })
		{
			// Each quality gets its own asset, whose text ends with the quality tag so the three
			// can be told apart. All three are named "MainFont" and registered under
			// Fonts/<quality>/MainFont.
			TextAsset f = new TextAsset("info face=\"MainFont\" " + q);
			f.name = "MainFont";
			Resources.Register("Fonts/" + q + "/MainFont", f);
		}
	}

	/// <summary>
	/// Fills the content-switcher prefab with one material entry each for menu and level art, one
	/// per theme, and one font, each pointing at SD, HD and SuperHD texture files.
	/// </summary>
	static void BuildContentSwitcher()
	{
		ContentSwitchManScript cs = Add<ContentSwitchManScript>(ResourcePrefab("ContentSwitcherPrefab"));
		cs.Enabled = true;
		cs.MenuMaterials = new[] { MatInfo("MenuAtlas") };
		cs.LevelMaterials = new[] { MatInfo("LevelAtlas") };
		// Sized to Themes.Length so that theme index t finds its own atlas, named ThemeName(t) +
		// "Atlas".
		cs.ThemeSpecificMaterials = new ContentSwitchManScript.ThemeMaterials[Themes.Length];
		for (int t = 0; t < Themes.Length; t++)
			cs.ThemeSpecificMaterials[t] = new ContentSwitchManScript.ThemeMaterials { MaterialsInfo = new[] { MatInfo(ThemeName(t) + "Atlas") } };
		// The font's textures are registered here by hand because the font entry is not built
		// through MatInfo, which registers its own. Its paths end in .tga, while MatInfo's end in
		// .png.
		RegisterTextures("MainFont");
		cs.Fonts = new[] { new ContentSwitchManScript.FontInfo {
			Material = Mat("FontMaterial"),
			TexturePathSD = "Assets/Resources/Textures/SD/MainFont.tga",
			TexturePathHD = "Assets/Resources/Textures/HD/MainFont.tga",
			TexturePathSuperHD = "Assets/Resources/Textures/SuperHD/MainFont.tga" } };
	}

	// the atlas textures of each content type, as Resources/Textures/SD|HD|SuperHD/<name> would hold them
	static void RegisterTextures(string name)
	{
		// For name "LevelAtlas" this registers three textures named LevelAtlas_SD, LevelAtlas_HD
		// and LevelAtlas_SuperHD under Textures/SD/LevelAtlas, Textures/HD/LevelAtlas and
		// Textures/SuperHD/LevelAtlas.
		foreach (string q in new[] { "SD", "HD", "SuperHD" })
		{
			Texture2D tex = new Texture2D();
			tex.name = name + "_" + q;
			Resources.Register("Textures/" + q + "/" + name, tex);
		}
	}

	/// <summary>
	/// Registers the textures first, then returns the entry. The Resources keys omit both the
	/// Assets/Resources prefix and the extension that the texture paths carry; for "MenuAtlas" the
	/// SD path is Assets/Resources/Textures/SD/MenuAtlas.png, while the key is
	/// Textures/SD/MenuAtlas.
	/// </summary>
	static ContentSwitchManScript.MaterialInfo MatInfo(string name)
	{
		RegisterTextures(name);
		return new ContentSwitchManScript.MaterialInfo {
			Material = Mat(name),
			TexturePathSD = "Assets/Resources/Textures/SD/" + name + ".png",
			TexturePathHD = "Assets/Resources/Textures/HD/" + name + ".png",
			TexturePathSuperHD = "Assets/Resources/Textures/SuperHD/" + name + ".png" };
	}

	// The managers prefab: a root GameMan (GameManScript) with one child per manager, each found by its tag.
	static void BuildGameMan()
	{
		GameObject root = Prefab("GameMan", "GameMan");
		// Published before the children are added. Later steps only add components and children to
		// this same object, so the static field ends up holding the finished prefab.
		GameManPrefab = root;
		Transform r = root.transform;
		Audio(root);
		GameManScript gm = Add<GameManScript>(root);
		gm.m_Themes = new GameManScript.ThemeInfo[Themes.Length];
		for (int t = 0; t < Themes.Length; t++)
		{
			// A theme named Abc gets the music names "abc_1" and "abc_2". The SoundMan list below
			// is filled from these same names.
			string n = ThemeName(t).ToLowerInvariant();
			// m_Levels receives the Themes[t] array itself, not a copy, so a change to one is seen
			// through the other.
			gm.m_Themes[t] = new GameManScript.ThemeInfo { m_Levels = Themes[t], m_StarsToOpen = StarsToOpen[t], m_Musics = new[] { n + "_1", n + "_2" } };
		}
		gm.m_TrophyLevels = new[] { new GameManScript.TrophyItemInfo { RequestItems = TrophyItems, m_Level = TrophyLevel } };
		gm.m_LevelCompleteSound = Clip("level_complete");

		SoundManScript sm = Add<SoundManScript>(Obj("SoundMan", r, "SoundMan"));
		// Holds 1 + 2 × 5 = 11 clips: the menu music at index 0, then theme t's music i at 1 + 2t
		// + i. For example, theme 2's second music sits at 1 + 4 + 1 = 6. The layout assumes each
		// theme has exactly the two musics set above.
		AudioClip[] musics = new AudioClip[1 + Themes.Length * 2];
		musics[0] = Clip(MenuMusic);
		for (int t = 0; t < Themes.Length; t++)
			for (int i = 0; i < 2; i++) musics[1 + t * 2 + i] = Clip(gm.m_Themes[t].m_Musics[i]);
		sm.m_Musics = musics;

		Add<AnalyticsManScript>(Obj("AnalyticsMan", r, "AnalyticsMan")).DebugMode = true;
		Add<EventManScript>(Obj("EventMan", r, "EventMan"));
		Add<AchieveManScript>(Obj("AchieveMan", r, "AchieveMan"));

		// Every menu state below is linked to Scenes.Menu. Moving between these states therefore
		// stays inside this one scene, whose container holds a screen for each of them.
		MenuManScript mm = Add<MenuManScript>(Obj("MenuMan", r, "MenuMan"));
		MenuManScript.State[] menuStates = {
			MenuManScript.State.MainMenu, MenuManScript.State.Credits, MenuManScript.State.ThemeSelect, MenuManScript.State.TrophyRoom,
			MenuManScript.State.LevelSelect, MenuManScript.State.Statistic, MenuManScript.State.Settings };
		mm.m_MenuLinks = new MenuManScript.StateToSceneLink[menuStates.Length];
		for (int i = 0; i < menuStates.Length; i++)
			mm.m_MenuLinks[i] = new MenuManScript.StateToSceneLink { State = menuStates[i], Scene = Scenes.Menu };
		// Fade and loading timings for MenuMan. m_FadeFpsIndepended is switched on here as well.
		mm.m_FadeSkipFrames = 3;
		mm.m_AfterLoadingWaitTime = 0.5f;
		mm.m_LocalFadeInDuration = 0.3f;
		mm.m_LocalFadeOutDuration = 0.3f;
		mm.m_SceneFadeInMenuDuration = 0.5f;
		mm.m_SceneFadeOutMenuDuration = 0.5f;
		mm.m_FadeFpsIndepended = true;

		Add<ProfileManScript>(Obj("ProfileMan", r, "ProfileMan"));
	}

	// The fade control (tag FadeControl), kept inactive until its MenuContainerScript wakes it.
	public static GameObject BuildFade(Transform parent = null)
	{
		// The root is tagged FadeControl. Build calls this with no parent, so the fade object
		// becomes a scene root beside the container.
		GameObject go = Root("Fade", parent, "FadeControl");
		FadeScript fade = Add<FadeScript>(go);
		fade.m_Back = Child<SimpleSprite>("FadeBack", go.transform);
		fade.m_Panda = Child<PackedSprite>("FadePanda", go.transform);
		fade.m_ProgressBar = Child<UIProgressBar>("FadeProgress", go.transform);
		// Enumerating a Transform visits only its direct children, so the background, panda sprite
		// and progress bar are switched off while the root itself stays active.
		foreach (Transform c in go.transform) c.gameObject.SetActive(false);
		return go;
	}

	// The game's first scene: the store (InAppManagerScript keeps itself across loads from its Start, and
	// ProfileManScript's first-run backup needs it started), before the menu is loaded.
	static void BuildBoot()
	{
		GameObject go = Root("InAppMan", null, "InAppMan");
		InAppManagerScript inApp = Add<InAppManagerScript>(go);
		// One key per theme index, matching the five entries of Themes. Adding a theme needs a key
		// here too.
		inApp.m_BuyOneThemeKey = new[] { "", "theme2", "theme3", "theme4", "theme5" };
		inApp.m_BuyAllThemesKey = "themeall";
		Show(go);
	}

	// The menu scene; on a first start its MenuContainerScript brings the managers (GameManPrefab), later they are kept.
	static void Build()
	{
		GameObject cams = Root("Cameras");
		// The main camera and the UI camera are placed at different depths, both under a single
		// Cameras root that also carries the ambient light.
		Camera main = MainCamera(V(0, 0, -10), cams.transform);
		Add<CameraFovCorrectionScript>(main.gameObject);
		Add<Camera>(Obj("UiCamera", cams.transform, "UiCamera", V(0, 0, -20)));
		Add<AmbientLightScript>(cams).m_AmbientLight = new Color(0.5f, 0.5f, 0.5f, 1);
		Show(cams);

		GameObject fade = BuildFade();
		GameObject container = Root("MenuContainer", null, "MenuContainer");
		MenuContainerScript mcs = Add<MenuContainerScript>(container);
		// The tag string must equal the "UiCamera" tag given to the UI camera object above, or the
		// container will not find its render camera.
		Add<SetRenderCameraScript>(container).CameraTag = "UiCamera";
		mcs.m_FadeObject = fade;
		// Reads the prefab built by Register.
		mcs.m_DebugGameManPrefab = GameManPrefab;
		mcs.DebugMenu = MenuManScript.State.Unknow;
		Transform c = container.transform;
		// Lists the same seven states as MenuMan's m_MenuLinks, so every state that links to this
		// scene has a screen here. A new linked state needs an entry in both places.
		mcs.m_GuiObjects = new[] {
			Gui(MenuManScript.State.MainMenu, BuildMainMenu(c, main)),
			Gui(MenuManScript.State.Settings, BuildSettings(c)),
			Gui(MenuManScript.State.Credits, BuildCredits(c)),
			Gui(MenuManScript.State.ThemeSelect, BuildThemeSelect(c)),
			Gui(MenuManScript.State.TrophyRoom, BuildTrophyRoom(c)),
			Gui(MenuManScript.State.LevelSelect, BuildLevelSelect(c)),
			Gui(MenuManScript.State.Statistic, BuildStats(c)),
		};
		Show(container);
	}

	/// <summary>
	/// Pairs one menu state with the screen object shown for it.
	/// </summary>
	static MenuContainerScript.GuiObject Gui(MenuManScript.State s, GameObject o) { return new MenuContainerScript.GuiObject { State = s, Obj = o }; }

	/// <summary>
	/// Creates a child under parent with component T and sets its MusicName to MenuMusic, so every
	/// menu screen names the same music as SoundMan's index 0.
	/// </summary>
	static T Menu<T>(string name, Transform parent) where T : BaseGuiScript
	{
		T gui = Add<T>(Obj(name, parent));
		gui.MusicName = MenuMusic;
		return gui;
	}

	static GameObject BuildMainMenu(Transform parent, Camera main)
	{
		GUIMainMenuScript m = Menu<GUIMainMenuScript>("MainMenu", parent);
		Transform t = m.transform;
		// the title floats down into place; its size follows the screen: the Android override on 480x800, the HD fix on 720x1280
		PackedSprite logo = Sprite("Logo", t, V(0, 3, 0));
		logo.width = 256; logo.height = 96;
		FloatAnimatorScript fa = Add<FloatAnimatorScript>(logo.gameObject);
		// The animator goes from 6 to 3, and 3 is also the y value passed when the logo is placed.
		fa.StartValue = 6; fa.EndValue = 3; fa.Coef = 2; fa.Duration = 1;
		Add<AndroidSizeOverride>(logo.gameObject).overrides = new[] {
			new AndroidSizeOverride.AndroidOverrides { resolution = R480, toSmall = true } };
		Add<PanSizeHDFix>(logo.gameObject);
		Add<PanSizeSuperHDFix>(logo.gameObject).toSmall = false;
		Render(logo.gameObject, "LogoMaterial");
		Add<PanShaderFix>(logo.gameObject);

		// the Play button: one prefab per language, the one of the current language is put in by GUILocalized
		GUILocalized play = Add<GUILocalized>(Obj("PlayLocalized", t, null, V(0, -1, 0)));
		play.Prefabs = new GameObject[s_Languages.Length];
		for (int i = 0; i < s_Languages.Length; i++)
		{
			// The prefab names are Play_English and Play_Russian, stored at the same index as
			// their language, which is how GUILocalized's list lines up with s_Languages.
			GameObject p = Prefab("Play_" + s_Languages[i]);
			Add<UIButton>(p);
			Text("PlayCaption", p.transform, i == 0 ? "Play" : "Играть");
			play.Prefabs[i] = p;
		}
		play.MainCamera = main;
		// The click handler is named by string. Renaming PlayClick on GUIMainMenuScript breaks
		// this link without any compile-time error.
		play.ClickScript = m;
		play.ClickMethod = "PlayClick";

		m.m_SettingsBtn = LocalButton("Settings", t, "MENU_SETTINGS", V(0, -2, 0));
		EZScreenPlacement place = Add<EZScreenPlacement>(m.m_SettingsBtn.gameObject);
		place.screenPos = V(160, 120, 0);
		// Per-resolution position multipliers for the settings button: one entry for R480 and one
		// for R720.
		Add<AndroidPoseOverride>(m.m_SettingsBtn.gameObject).overrides = new[] {
			new AndroidPoseOverride.AndroidOverrides { resolution = R480, multiplier = new Vector2(1.5f, 1.6f) },
			new AndroidPoseOverride.AndroidOverrides { resolution = R720, multiplier = new Vector2(2.25f, 2.5f) } };
		m.m_GameCenterAchBtn = LocalButton("Achievements", t, "MENU_ACHIEVEMENTS", V(-1, -3, 0));
		Add<PanPoseFix>(m.m_GameCenterAchBtn.gameObject).multiplier = new Vector2(1.1f, 1.1f);
		m.m_GameCenterScoresBtn = LocalButton("Leaderboard", t, "MENU_LEADERBOARD", V(1, -3, 0));
		Add<PanPoseHDFix>(m.m_GameCenterScoresBtn.gameObject).multiplier = new Vector2(1.2f, 1.2f);
		m.m_FacebookBtn = Button("Facebook", t, V(-1, -4, 0));
		Add<PanPoseSuperHDFix>(m.m_FacebookBtn.gameObject).multiplier = new Vector2(1.3f, 1.3f);
		m.m_TwitterBtn = Button("Twitter", t, V(1, -4, 0));
		Add<PanSizeFixPocketSprite>(m.m_TwitterBtn.gameObject);
		// The two link fields pair with the two share buttons created just above.
		m.m_FacebookURL = "https://www.facebook.com/cannonball.game";
		m.m_TwitterURL = "https://twitter.com/cannonball_game";
		// the developers' button that opens everything: not shown in the shipped game
		m.m_OpenAllBtn = Button("OpenAll", t);
		m.m_OpenAllBtn.gameObject.SetActive(false);

		// the panda: animated, talks, and plays a push animation when touched (its collider is in front of the main camera)
		GameObject panda = Obj("Panda", t, null, V(0, 0, 0));
		SuperSprite ss = Add<SuperSprite>(panda);
		ss.animLength = 1.5f;
		Audio(panda);
		GUIMainMenuAvatar avatar = Add<GUIMainMenuAvatar>(panda);
		// Idle_normal0 gets m_Prob 4 and the five other idle states get 1. Only Idle_smile1
		// carries a sound.
		GUIMainMenuAvatar.eState[] idle = { GUIMainMenuAvatar.eState.Idle_normal0, GUIMainMenuAvatar.eState.Idle_normal1, GUIMainMenuAvatar.eState.Idle_normal2, GUIMainMenuAvatar.eState.Idle_smile1, GUIMainMenuAvatar.eState.Idle_smile2, GUIMainMenuAvatar.eState.Idle_smile0 };
		GUIMainMenuAvatar.eState[] push = { GUIMainMenuAvatar.eState.PushAvatar, GUIMainMenuAvatar.eState.PushManyAvatar, GUIMainMenuAvatar.eState.BadShotAgain };
		avatar.m_IdleAnimations = Array.ConvertAll(idle, s => new GUIMainMenuAvatar.AnimationInfo { m_State = s, m_Prob = s == GUIMainMenuAvatar.eState.Idle_normal0 ? 4 : 1, m_Sound = s == GUIMainMenuAvatar.eState.Idle_smile1 ? Clip("panda_laugh") : null });
		// Each push state's sound is named after the state, for example "panda_PushAvatar" and
		// "panda_BadShotAgain".
		avatar.m_PushAnimations = Array.ConvertAll(push, s => new GUIMainMenuAvatar.AnimationInfo { m_State = s, m_Prob = 1, m_Sound = Clip("panda_" + s) });
		avatar.PandaCollider = Sphere(panda, 1.5f);
		return m.gameObject;
	}

	/// <summary>
	/// For name "Sound" this builds a SoundLabel text and SoundOn and SoundOff buttons under a
	/// Sound object, and hands the two buttons to GUIStateButton as its true and false states.
	/// </summary>
	static GUIStateButton StateButton(string name, Transform parent, string key)
	{
		GUIStateButton sb = Add<GUIStateButton>(Obj(name, parent));
		LocalText(name + "Label", sb.transform, key);
		sb.TrueState = Button(name + "On", sb.transform);
		sb.FalseState = Button(name + "Off", sb.transform);
		return sb;
	}

	static GameObject BuildSettings(Transform parent)
	{
		GUISettingsMenuScript m = Menu<GUISettingsMenuScript>("SettingsMenu", parent);
		Transform t = m.transform;
		LocalText("SettingsTitle", t, "SETTINGS_TITLE");
		m.m_MainPanel = Obj("MainPanel", t);
		Transform p = m.m_MainPanel.transform;
		m.m_SfxStateButton = StateButton("Sound", p, "SOUND");
		m.m_MusicStateButton = StateButton("Music", p, "MUSIC");
		m.m_LanguageBtn = LocalButton("Language", p, "LANGUAGE");
		m.m_ResetGameBtn = LocalButton("ResetGame", p, "RESET_GAME");
		m.m_RestoreAllBtn = LocalButton("Restore", p, "RESTORE_PURCHASES");
		m.m_CreditsBtn = LocalButton("Credits", p, "CREDITS");
		m.m_BackBtn = LocalButton("Back", p, "BACK");

		// A second panel asks for confirmation of a game reset with yes and no buttons.
		m.m_SurePanel = Obj("SurePanel", t);
		LocalText("ResetSure", m.m_SurePanel.transform, "RESET_SURE");
		m.m_Yes = LocalButton("Yes", m.m_SurePanel.transform, "YES");
		m.m_No = LocalButton("No", m.m_SurePanel.transform, "NO");

		// A third panel holds the three restore-status texts and an Ok button.
		m.m_RestoreSuccessPanel = Obj("RestorePanel", t);
		Transform rp = m.m_RestoreSuccessPanel.transform;
		m.m_RestoringText = LocalText("Restoring", rp, "RESTORING");
		m.m_RestoringCompleteText = LocalText("RestoreComplete", rp, "RESTORE_COMPLETE");
		m.m_RestoringFailedText = LocalText("RestoreFailed", rp, "RESTORE_FAILED");
		m.m_Ok = LocalButton("Ok", rp, "OK");
		// Lists all three panels. A new panel added to this screen also needs adding here.
		m.m_AllPanels = new[] { m.m_MainPanel, m.m_SurePanel, m.m_RestoreSuccessPanel };
		return m.gameObject;
	}

	static GameObject BuildCredits(Transform parent)
	{
		GUICreditsMenuScript m = Menu<GUICreditsMenuScript>("CreditsMenu", parent);
		Transform t = m.transform;
		m.scrollSpeed = 0.1f;
		m.waitTime = 2f;
		m.m_BackBtn = LocalButton("Back", t, "BACK");
		// The credits scroll in this list, with the speed and wait time set above.
		m.sList = List("CreditsList", t);
		// the line styles of Data/Credits: 0 title, 1 heading, 2 name
		GameObject styles = Obj("CreditsStyles", t);
		string[] names = { "CreditsTitle", "CreditsHeading", "CreditsLine" };
		m.styles = new UIListItemContainer[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			// Each style is a list-item template with one localized text child. The styles parent
			// is deactivated at the end, so the templates never show on their own.
			m.styles[i] = Child<UIListItemContainer>(names[i], styles.transform);
			LocalText(names[i] + "Text", m.styles[i].transform, null, "");
			Add<AvalonLocalized>(m.styles[i].gameObject);
		}
		// GetChild(0) is the text created by LocalText for the name style (index 2). Adding
		// another child before that text would move both font fixes onto the wrong object.
		Add<PanFontFix>(m.styles[2].transform.GetChild(0).gameObject);
		Add<PanFontSuperHDFix>(m.styles[2].transform.GetChild(0).gameObject).charactersize = 0.12f;
		styles.SetActive(false);
		return m.gameObject;
	}

	static GameObject BuildThemeSelect(Transform parent)
	{
		GUIThemeSelectMenuScript m = Menu<GUIThemeSelectMenuScript>("ThemeSelectMenu", parent);
		Transform t = m.transform;
		LocalText("ThemeSelectTitle", t, "THEME_SELECT_TITLE");
		m.m_Background = Sprite("ThemeBackground", t).gameObject;
		// The background's x movement is limited to the range -2 to 2.
		m.m_BackgroundMinX = -2; m.m_BackgroundMaxX = 2;
		m.m_List = List("ThemeList", t);
		m.m_Back = LocalButton("Back", t, "BACK");
		m.m_TrophyRoom = LocalButton("TrophyRoom", t, "MENU_TROPHIES");
		m.m_Stats = LocalButton("Stats", t, "MENU_STATS");
		m.m_ThemeOpenedClick = Audio(Obj("ThemeOpenedClick", t), Clip("theme_open"));
		m.m_ThemeClosedClick = Audio(Obj("ThemeClosedClick", t), Clip("theme_closed"));
		LocalText("StarsLabel", t, "STARS");
		m.m_StarsValue = LocalText("Stars", t, null, "0/0");
		Add<AndroidFontOverride>(m.m_StarsValue.gameObject).overrides = new[] {
			new AndroidFontOverride.AndroidOverrides { resolution = R480, charactersize = 18 },
			new AndroidFontOverride.AndroidOverrides { resolution = R720, charactersize = 26, maxWidth = 300 } };
		m.GiftUrl = "https://play.google.com/store/apps/details?id=com.avalon.cannonball";
		m.m_Offset = V(0, 0, -0.1f);

		// the list's items: one per theme (locked look: a lock and the stars it opens at) and the gift item
		m.m_Templates = Obj("ThemeTemplates", t);
		// One slot per theme plus one more. Themes 0 to 4 fill slots 0 to 4 and the gift item
		// takes slot Themes.Length, which is 5.
		m.m_ThemeItems = new GameObject[Themes.Length + 1];
		for (int i = 0; i < Themes.Length; i++)
		{
			GameObject item = Obj("ThemeItem" + (i + 1), m.m_Templates.transform);
			Add<UIListItemContainer>(item);
			GUIThemeItemScript ti = Add<GUIThemeItemScript>(item);
			// The text's localization key is "THEME_" plus the upper-case theme name.
			LocalText("ThemeName" + (i + 1), item.transform, "THEME_" + ThemeName(i).ToUpperInvariant());
			ti.Buttons = new[] { Button("Theme" + (i + 1), item.transform) };
			PackedSprite lockSprite = Sprite("ThemeLock" + (i + 1), item.transform);
			SpriteText lockText = LocalText("ThemeLocked" + (i + 1), item.transform, "THEME_LOCKED");
			ti.StarsValue = Text("ThemeOpensAt" + (i + 1), item.transform, "");
			// The lock sprite, the locked text and the stars text make up a theme's closed look,
			// and the glow sprite makes up its open look.
			ti.ClosedItems = new[] { lockSprite.gameObject, lockText.gameObject, ti.StarsValue.gameObject };
			ti.OpenedItems = new[] { Sprite("ThemeOpenedGlow" + (i + 1), item.transform).gameObject };
			m.m_ThemeItems[i] = item;
		}
		GameObject gift = Obj("GiftItem", m.m_Templates.transform);
		Add<UIListItemContainer>(gift);
		GUIThemeItemScript gi = Add<GUIThemeItemScript>(gift);
		gi.Buttons = new[] { Button("Gift", gift.transform) };
		// The gift has no closed or open look, so it is given empty arrays rather than null.
		gi.ClosedItems = new GameObject[0];
		gi.OpenedItems = new GameObject[0];
		m.m_ThemeItems[Themes.Length] = gift;
		// The items serve only as templates for the list, so their parent starts inactive.
		m.m_Templates.SetActive(false);

		// the panel of a locked theme: stars still needed and, where payments can be made, the buy buttons
		m.m_HelpPanel = Obj("HelpPanel", t);
		Transform hp = m.m_HelpPanel.transform;
		LocalText("NeedStarsLabel", hp, "THEME_NEED_STARS");
		m.m_HelpPanelNeedStarsValue = Text("NeedStars", hp, "");
		m.m_HelpPanelThemeTexts = new SpriteText[Themes.Length];
		for (int i = 0; i < Themes.Length; i++)
			m.m_HelpPanelThemeTexts[i] = LocalText("HelpTheme" + (i + 1), hp, "THEME_" + ThemeName(i).ToUpperInvariant());
		m.m_HelpBuyPanel = Obj("BuyPanel", hp);
		m.m_HelpPanelBuyOneBtn = LocalButton("BuyTheme", m.m_HelpBuyPanel.transform, "THEME_BUY_ONE");
		m.m_HelpPanelBuyOnePriceValue = Text("BuyThemePrice", m.m_HelpBuyPanel.transform, "");
		m.m_HelpPanelBuyManyBtn = LocalButton("BuyAllThemes", m.m_HelpBuyPanel.transform, "THEME_BUY_ALL");
		m.m_HelpPanelBuyManyPriceValue = Text("BuyAllThemesPrice", m.m_HelpBuyPanel.transform, "");
		m.m_HelpPanelCloseBtn = LocalButton("Close", hp, "OK");
		// Both the help panel and its buy panel start hidden.
		m.m_HelpBuyPanel.SetActive(false);
		m.m_HelpPanel.SetActive(false);
		return m.gameObject;
	}

	/// <summary>
	/// Lays out five shelves down from startY, each one space lower than the last. Placement(80,
	/// 34) gives shelf offsets 0, -34, -68, -102 and -136; objects sit at x -40, 0 and 40 on a
	/// shelf, and the level button sits at x 90.
	/// </summary>
	static GUITrophyMenuScript.PlacementInfo Placement(float startY, float space)
	{
		return new GUITrophyMenuScript.PlacementInfo {
			numShelfs = 5, startPos = V(0, startY, 0),
			spaceY = new[] { 0, -space, -2 * space, -3 * space, -4 * space },
			objectsOffset = new[] { V(-40, 0, 0), V(0, 0, 0), V(40, 0, 0) },
			levelBtnOffset = V(90, 0, 0) };
	}

	static GameObject BuildTrophyRoom(Transform parent)
	{
		GUITrophyMenuScript m = Menu<GUITrophyMenuScript>("TrophyMenu", parent);
		Transform t = m.transform;
		LocalText("TrophyTitle", t, "TROPHY_TITLE");
		m.m_List = List("TrophyList", t);
		m.m_Back = LocalButton("Back", t, "BACK");
		m.m_StarsValue = LocalText("TrophyStars", t, null, "0/0");
		m.m_Templates = Obj("TrophyTemplates", t);
		// The top, middle and bottom shelves are templates, kept under a parent that is switched
		// off.
		m.m_Top = Child<UIListItemContainer>("ShelfTop", m.m_Templates.transform);
		m.m_Item = Child<UIListItemContainer>("Shelf", m.m_Templates.transform);
		m.m_Bottom = Child<UIListItemContainer>("ShelfBottom", m.m_Templates.transform);
		m.m_Templates.SetActive(false);

		// an icon per collectable object, locked (missing) and unlocked (collected): its caption stands for its picture
		int n = (int)BackObjectsListScript.Types.Types_Max;
		m.m_TrophyIcons = new GUITrophyMenuScript.TrophyIcon[n];
		for (int i = 0; i < n; i++)
		{
			string name = ((BackObjectsListScript.Types)i).ToString();
			m.m_TrophyIcons[i] = new GUITrophyMenuScript.TrophyIcon {
				m_Type = (BackObjectsListScript.Types)i,
				m_LockedPrefab = Icon(name + "_Missing", name + ": missing"),
				m_UnlockedPrefab = Icon(name, name + ": collected") };
		}
		// the trophy level's button by LevelStatus: Closed, Opened, Complete, CompleteStar1..3
		string[] status = { "locked", "open", "0 stars", "1 star", "2 stars", "3 stars" };
		// Index i of this array is the button for the i-th status in the order of the list above.
		m.m_LevelBtnPrefabs = new GameObject[status.Length];
		for (int i = 0; i < status.Length; i++)
		{
			GameObject p = Prefab("TrophyLevel_" + i);
			Add<UIButton>(p);
			Text("TrophyLevelStatus", p.transform, "trophy level: " + status[i]);
			m.m_LevelBtnPrefabs[i] = p;
		}
		// Four layouts, one per aspect field, all built by Placement with different start heights
		// and spacing.
		m.m_Placement_2_3 = Placement(80, 34);
		m.m_Placement_3_4 = Placement(70, 30);
		m.m_Placement_9_16 = Placement(90, 36);
		m.m_Placement_10_16 = Placement(85, 35);
		// Per-resolution shelf offsets and spacings for R480 and R720.
		Add<AndroidTrophyListOverride>(m.gameObject).overrides = new[] {
			new AndroidTrophyListOverride.AndroidOverrides { resolution = R480, m_Placement_offset0 = -4, m_Placement_offset1 = -4, m_Placement_startPosY = 78,
				m_Placement_spaceY0 = -5, m_Placement_spaceY1 = -40, m_Placement_spaceY2 = -75, m_Placement_spaceY3 = -110, m_Placement_spaceY4 = -145 },
			new AndroidTrophyListOverride.AndroidOverrides { resolution = R720, m_Placement_offset0 = -6, m_Placement_offset1 = -6, m_Placement_startPosY = 82,
				m_Placement_spaceY0 = -3, m_Placement_spaceY1 = -38, m_Placement_spaceY2 = -74, m_Placement_spaceY3 = -108, m_Placement_spaceY4 = -142 } };
		Add<PanTrophyPosFix>(m.gameObject);
		return m.gameObject;
	}

	/// <summary>
	/// Builds a prefab with a sprite and a caption text child named after the prefab.
	/// </summary>
	static GameObject Icon(string name, string caption)
	{
		GameObject p = Prefab(name);
		Add<PackedSprite>(p);
		Text(name + "Caption", p.transform, caption);
		return p;
	}

	/// <summary>
	/// Builds a button with a localized level number that starts as "0" and a status text.
	/// </summary>
	static UIButton LevelButton(string name, Transform parent, string status)
	{
		UIButton b = Button(name, parent);
		LocalText("LevelNumber", b.transform, null, "0");
		Text("LevelStatus", b.transform, status);
		return b;
	}

	static GameObject BuildLevelSelect(Transform parent)
	{
		GUILevelSelectMenuScript m = Menu<GUILevelSelectMenuScript>("LevelSelectMenu", parent);
		Transform t = m.transform;
		LocalText("LevelSelectTitle", t, "LEVEL_SELECT_TITLE");
		m.m_BackBtn = LocalButton("Back", t, "BACK");
		m.m_StarsText = Text("ThemeStars", t, "0/0");
		m.m_LevelList = List("LevelList", t);
		m.m_ButtonTemplates = Obj("LevelTemplates", t);
		// The six buttons below, one per level status, are templates, and their parent is switched
		// off.
		Transform bt = m.m_ButtonTemplates.transform;
		m.m_OpenBtn = LevelButton("LevelOpen", bt, "open");
		m.m_Star0Btn = LevelButton("LevelStars0", bt, "0 stars");
		m.m_Star1Btn = LevelButton("LevelStars1", bt, "1 star");
		m.m_Star2Btn = LevelButton("LevelStars2", bt, "2 stars");
		m.m_Star3Btn = LevelButton("LevelStars3", bt, "3 stars");
		m.m_BlockedBtn = LevelButton("LevelLocked", bt, "locked");
		m.m_ButtonTemplates.SetActive(false);
		// The level grid is 5 rows by 4 columns.
		m.m_Rows = 5;
		m.m_Columns = 4;
		// one layout per AspectCorrectionScript.AspectType (2:3, 3:4, 9:16)
		m.AspectSettings = new[] {
			new GUILevelSelectMenuScript.Settings { m_LeftTopPos = V(-1.5f, 2, 0), m_Space = new Vector2(1, 1), m_ListSpace = 4 },
			new GUILevelSelectMenuScript.Settings { m_LeftTopPos = V(-1.6f, 2, 0), m_Space = new Vector2(1.05f, 0.9f), m_ListSpace = 4.2f },
			new GUILevelSelectMenuScript.Settings { m_LeftTopPos = V(-1.4f, 2.4f, 0), m_Space = new Vector2(0.95f, 1.1f), m_ListSpace = 3.8f } };
		// the theme's background behind the levels
		GUIThemeBackSelectorScript back = Add<GUIThemeBackSelectorScript>(Obj("ThemeBacks", t));
		// One background per theme index, named "Back" plus the theme name.
		back.m_ThemesBack = new GameObject[Themes.Length];
		for (int i = 0; i < Themes.Length; i++)
		{
			back.m_ThemesBack[i] = Sprite("Back" + ThemeName(i), back.transform).gameObject;
		}
		return m.gameObject;
	}

	/// <summary>
	/// The order must follow GUIStatsMenuScript.Stat, because BuildStats casts each index to that
	/// enum. The 31 texts map to Stat values 0 through 30.
	/// </summary>
	static readonly string[] s_StatTexts = {
		"Total score", "Total stars", "Levels with 3 stars", "Themes with 3 stars", "Bonus levels opened", "Objects collected",
		"Time played", "Balls thrown", "Hit rating", "Strikes", "Combos 6x in a row", "Combos 6x of one shape", "Lucky strikes",
		"Last ball standing", "Most restarts of a level", "Most restarted level", "Blocks destroyed",
		"Cubes", "Boxes", "Spheres", "Pyramids", "Cylinders",
		"Simple balls", "Big balls", "Heavy balls", "Double balls", "Triple balls", "Glass balls", "Clay balls", "Acid balls", "Triple fire balls" };

	static GameObject BuildStats(Transform parent)
	{
		GUIStatsMenuScript m = Menu<GUIStatsMenuScript>("StatsMenu", parent);
		Transform t = m.transform;
		LocalText("StatsTitle", t, "STATS_TITLE");
		m.m_BackBtn = LocalButton("Back", t, "BACK");
		m.m_ScrollList = List("StatsList", t);
		m.Stats = new GUIStatsMenuScript.StatText[s_StatTexts.Length];
		for (int i = 0; i < s_StatTexts.Length; i++)
			m.Stats[i] = new GUIStatsMenuScript.StatText { Stat = (GUIStatsMenuScript.Stat)i, Text = s_StatTexts[i] };
		// The prefab for one row of the stats list, with a name text and a value text.
		GameObject item = Prefab("StatItem");
		Add<UIListItemContainer>(item);
		GUIStatItem si = Add<GUIStatItem>(item);
		si.Text = Text("StatName", item.transform, "");
		si.Value = Text("StatValue", item.transform, "");
		// the value's label also drives a pair of plain GUI texts (shadowed label)
		Add<DoubleLabelScript>(si.Value.gameObject);
		// The shadow is a child of the value text, so it moves with it.
		Add<GUIText>(Obj("StatValueShadow", si.Value.transform));
		m.StatItemPrefab = item;
		return m.gameObject;
	}
}
