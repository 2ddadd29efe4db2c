// The level scenes, built in code: what the game's Unity level scenes held (art is blank). One builder, per-level options:
// the table with its blocks, the catcher below, the back wall, the camera, LevelScript with its ball controls,
// LevelParamsScript with the star scores and the ball list, the HUD and pause panel, the balls/message/achievement
// stacks, the panda, and the level's MenuContainerScript with the HUD, complete, game over and skip level screens.
using System.Collections.Generic;
using UnityEngine;
using static Kit;
using BS = BlockScript.eBlockShape;
using OT = BackObjectsListScript.Types;
using State = MenuManScript.State;

/// <summary>
/// Register builds the shared prefabs, then registers one builder per level. When a level scene is
/// loaded, Build(spec) makes each part under an inactive root, sets the fields, and only then shows
/// the roots. The components therefore wake with their fields already filled.
/// </summary>
public static class Levels
{
	// A block on the table: shape, material, place (y = height of what it stands on), gift, the light block flag.
	class Blk
	{
		/// <summary>
		/// Y is the height of the surface the block stands on (0 is the table top). BuildBlocks
		/// puts the block's centre at Y plus half the shape's height plus 0.005. For example, a
		/// cube with Y = 0.6 gets its centre at 0.6 + 0.5 + 0.005 = 1.105.
		/// </summary>
		public BS Shape; public GameObject Mat, Gift; public float X, Z, Y; public bool Light;
	}

	// One level's contents.
	class Spec
	{
		public string Scene;
		public Blk[] Blocks;
		public GameObject[] Balls;
		/// <summary>
		/// Starts empty. L adds the level's own type, and Specs later adds the types that no level
		/// lists.
		/// </summary>
		public List<OT> Flying = new List<OT>();	// the object types flying behind the table
		public bool Tutorial, LightsOut;
	}

	/// <summary>
	/// The defaults put a block in the front row (z = 10, the table centre's z) on the table top (y
	/// = 0). The levels use z = 11.2 for the back row and y = 0.6 to stack a block on a 0.6-high
	/// box.
	/// </summary>
	static Blk C(BS shape, GameObject mat, float x, GameObject gift = null, float z = 10f, float y = 0f, bool light = false)
	{
		return new Blk { Shape = shape, Mat = mat, X = x, Z = z, Y = y, Gift = gift, Light = light };
	}

	static Spec L(string scene, OT flying, GameObject[] balls, params Blk[] blocks)
	{
		// Flying = { flying } is a collection initializer, so it adds to the list that Spec
		// already created instead of replacing it.
		Spec s = new Spec { Scene = scene, Flying = { flying }, Balls = balls, Blocks = blocks };
		// This is a reference comparison with the prefab, so LevelParts.Build must have run before
		// Specs. Otherwise both sides are null and every block would count. LightsOut later gives
		// every block of the level a BlockLightScript.
		foreach (Blk b in blocks) if (b.Gift == LevelParts.LightsOutBonus) s.LightsOut = true;
		return s;
	}

	/// <summary>
	/// Returns the arguments as they are. Their order is the order in which the balls are thrown.
	/// </summary>
	static GameObject[] Balls(params GameObject[] b) { return b; }

	/// <summary>
	/// Reads LevelParts' static prefabs, so it is only valid after LevelParts.Build.
	/// </summary>
	static List<Spec> Specs()
	{
		GameObject W = LevelParts.Wood, S = LevelParts.Stone, G = LevelParts.Glass, I = LevelParts.Ice;
		GameObject ball = LevelParts.Ball;
		const BS Cube = BS.eBS_Cube, Pyr = BS.eBS_Pyramide, Sph = BS.eBS_Sphere, Box = BS.eBS_Box, Cyl = BS.eBS_Cylinder;
		List<Spec> l = new List<Spec>();
		// Level 1_1 is the only spec with Tutorial set, so it is the only level that gets
		// BuildTutorial.
		Spec first = L("level_1_1", OT.Forest_Bee, Balls(ball, ball, ball, ball, ball), C(Cube, W, -1.2f), C(Cube, W, 0), C(Cube, W, 1.2f));
		first.Tutorial = true;
		l.Add(first);
		l.Add(L("level_1_2", OT.Forest_Butterfly, Balls(LevelParts.HeavyBall, LevelParts.BigBall, ball, ball, ball),
			C(Cube, W, -1.6f, LevelParts.ScoreBonus), C(Pyr, W, -0.5f), C(Box, I, 0.8f), C(Cyl, S, 2f)));
		l.Add(L("level_2_1", OT.Sea_Crab, Balls(LevelParts.ClayBall, LevelParts.Bomb, ball, ball, ball),
			C(Cube, W, -1.6f, LevelParts.ExplosionBonus), C(Box, W, 0), C(Cube, W, 0, null, 10, 0.6f), C(Cube, I, 1.6f, LevelParts.ScoreX2Bonus)));
		l.Add(L("level_2_2", OT.Sea_Gull, Balls(LevelParts.DoubleBall, LevelParts.TripleBall, ball, ball),
			C(Cube, W, -1.6f, LevelParts.ExtraBallBonus), C(Sph, G, -0.5f), C(Cube, W, 0.6f, LevelParts.RandomBonus), C(Cyl, W, 1.7f)));
		l.Add(L("level_3_1", OT.Sky_Baloon, Balls(LevelParts.GlassBall, LevelParts.AcidBall, ball, ball, ball),
			C(Cube, W, -1.6f, LevelParts.LightsOutBonus), C(Cube, S, 0, LevelParts.LightBonus, 10, 0, true), C(Pyr, G, 1.5f), C(Box, I, -0.4f, null, 11.2f)));
		l.Add(L("level_3_2", OT.Sky_Plane, Balls(LevelParts.TripleFire, ball, ball, ball),
			C(Cube, W, -1.6f, LevelParts.BigBall), C(Cyl, S, -0.3f), C(Box, W, 1.1f), C(Pyr, W, 1.1f, null, 10, 0.6f)));
		l.Add(L("level_4_1", OT.Space_Comet, Balls(LevelParts.HeavyBall, LevelParts.Bomb, ball, ball, ball),
			C(Box, W, -1.1f), C(Box, W, 1.1f), C(Cube, I, -1.1f, LevelParts.ScoreBonus, 10, 0.6f), C(Cube, I, 1.1f, LevelParts.ScoreX2Bonus, 10, 0.6f), C(Pyr, G, 0, null, 11.2f)));
		l.Add(L("level_4_2", OT.Space_Ufo, Balls(LevelParts.ClayBall, LevelParts.AcidBall, ball, ball, ball),
			C(Cube, S, -1.6f), C(Cube, W, -0.5f, LevelParts.RandomBonus), C(Cube, W, 0.6f, LevelParts.ExplosionBonus), C(Cyl, I, 1.7f), C(Sph, G, 0, null, 11.2f)));
		l.Add(L("level_5_1", OT.Underwater_Fish, Balls(LevelParts.BigBall, LevelParts.DoubleBall, ball, ball, ball),
			C(Cube, W, -1.6f, LevelParts.LightsOutBonus), C(Box, G, 0), C(Cube, W, 0, null, 10, 0.6f), C(Cube, S, 1.6f, LevelParts.LightBonus, 10, 0, true), C(Sph, I, -0.5f, null, 11.2f)));
		l.Add(L("level_5_2", OT.Underwater_Submarine, Balls(LevelParts.TripleFire, LevelParts.TripleBall, ball, ball, ball),
			C(Cube, W, -1.6f, LevelParts.ExtraBallBonus), C(Cube, W, -0.5f, LevelParts.Bomb), C(Cyl, S, 0.5f), C(Box, I, 1.6f), C(Pyr, G, 1.6f, null, 10, 0.6f)));
		// The trophy level is named by MenuScene.TrophyLevel. Build maps it to theme 0.
		l.Add(L(MenuScene.TrophyLevel, OT.Forest_Seed,
			Balls(LevelParts.BigBall, LevelParts.HeavyBall, LevelParts.Bomb, LevelParts.ClayBall, LevelParts.TripleFire, LevelParts.DoubleBall,
				LevelParts.TripleBall, LevelParts.GlassBall, LevelParts.AcidBall, ball, ball),
			C(Cube, W, -2f, LevelParts.ScoreBonus), C(Cube, W, -1f, LevelParts.ScoreX2Bonus), C(Cube, W, 0, LevelParts.ExtraBallBonus),
			C(Cube, W, 1f, LevelParts.ExplosionBonus), C(Cube, W, 2f, LevelParts.RandomBonus), C(Box, I, -1.5f, null, 11.2f),
			C(Cyl, S, 0, LevelParts.LightBonus, 11.2f, 0, true), C(Pyr, G, 1.5f, LevelParts.LightsOutBonus, 11.2f)));
		// every other object type flies too: in the level of its theme (by name, as the profile counts them) that flies fewest yet
		for (OT t = 0; t < OT.Types_Max; t++)
		{
			// A type that some level already flies is skipped, so no type is added twice.
			if (l.Exists(s => s.Flying.Contains(t))) continue;
			// The theme is the part of the enum name before the first underscore. For example,
			// "Sea_Crab" gives "Sea". That name is parsed as a ThemeNames value, and its number
			// indexes MenuScene.Themes, which gives the scene names of that theme's levels.
			string[] levels = MenuScene.Themes[(int)System.Enum.Parse(typeof(BackObjectsListScript.ThemeNames), t.ToString().Split('_')[0])];
			Spec least = null;
			foreach (Spec s in l)
				if (System.Array.IndexOf(levels, s.Scene) >= 0 && (least == null || s.Flying.Count < least.Flying.Count)) least = s;
			least.Flying.Add(t);
		}
		return l;
	}

	// Builds the prefabs and registers the level scenes; call after Engine.Reset too (after MenuScene.Register).
	public static void Register()
	{
		// Must run before Specs: the specs hold references to these prefabs.
		LevelParts.Build();
		foreach (Spec spec in Specs())
		{
			// Each iteration's foreach variable is captured separately, so each scene's builder
			// gets its own spec.
			Engine.RegisterScene(spec.Scene, () => Build(spec));
		}
	}

	/// <summary>
	/// The table box is 1 high and centred at y = -0.5, so its top is at y = 0, which Blk.Y builds
	/// on. BallOrigin plus 12 in z lands on z = 10, the row of the front blocks.
	/// </summary>
	static readonly Vector3 TableCenter = V(0, -0.5f, 10), BallOrigin = V(0, 1.5f, -2);
	/// <summary>
	/// Set by BuildWorld and read by BuildComplete, so within Build the world must be built before
	/// the menus.
	/// </summary>
	static Camera s_UiCamera;	// the scene being built's camera of the screens

	static void Build(Spec spec)
	{
		// Level scene names carry the theme digit at index 6. For example, "level_3_2"[6] is '3',
		// giving theme 2. The theme picks the table and background materials.
		int theme = spec.Scene.StartsWith("level_trophy") ? 0 : spec.Scene[6] - '1';
		GameObject world = BuildWorld(theme);
		GameObject blocks = BuildBlocks(spec);
		GameObject back = null;
		if (spec.Flying.Count > 0)
		{
			// The managers share this one root and are not built when no type flies. Build then
			// skips the null root.
			back = Root("BackObjects", null, "BackObject");
			Add<BackObjectsListScript>(back);
			// a manager per type (it flies one), all on this object whose children LevelScript clears; first flights 3 s apart
			int n = spec.Flying.Count;
			for (int k = 0; k < n; k++)
			{
				BackObjectsManScript man = Add<BackObjectsManScript>(back);
				man.m_Type = spec.Flying[k];
				man.ObjectPrefab = LevelParts.Flying(spec.Flying[k]);
				man.ObjectIconPrefab = LevelParts.Icon(spec.Flying[k]);
				man.m_StartTimeMin = 2f + 3f * k;
				man.m_StartTimeMax = 4f + 3f * k;
				man.m_WaitForNextTimeMin = 2f + 3f * (n - 1);
				man.m_WaitForNextTimeMax = 5f + 3f * (n - 1);
			}
		}
		GameObject parameters = BuildParams(spec);
		GameObject logic = BuildLogic();
		GameObject stacks = BuildStacks();
		// The tutorial receives the blocks' root as its OnTableObjects.
		GameObject tutorial = spec.Tutorial ? BuildTutorial(blocks) : null;
		// The HUD needs the LevelScript that BuildLogic added, because BuildHud sets its
		// AvatarPlate.
		GameObject menus = BuildMenus(logic.GetComponent<LevelScript>());

		// Each Show wakes one root's components, so the roots wake in this array's order. The null
		// entries, from a level with no flying types or no tutorial, are skipped.
		foreach (GameObject go in new[] { world, blocks, back, parameters, logic, stacks, tutorial, menus })
			if (go != null) Show(go);
	}

	// Camera, lights, table, back wall, catcher, background.
	static GameObject BuildWorld(int theme)
	{
		GameObject world = Root("World");
		Transform w = world.transform;
		Camera cam = MainCamera(V(0, 3, -6), w);
		Add<CameraFovCorrectionScript>(cam.gameObject);
		// Tagged UiCamera for SetRenderCameraScript, which the menu container looks up by that
		// tag. The same camera is kept in s_UiCamera for the complete screen.
		s_UiCamera = Add<Camera>(Obj("UiCamera", w, "UiCamera", V(0, 0, -30)));

		GameObject sun = Obj("Sun", w, null, V(2, 10, 0));
		Add<Light>(sun).color = new Color(1f, 0.95f, 0.85f, 1f);
		Add<LightScript>(sun);
		Add<AmbientLightScript>(Obj("Ambient", w)).m_AmbientLight = new Color(0.4f, 0.4f, 0.45f, 1f);

		GameObject table = Obj("Table", w, "Table", TableCenter);
		Box(table, V(6, 1, 5));
		Render(table, "Table" + theme);
		// The theme number is appended to the material name, so each theme has its own table
		// material, for example "Table2".
		Add<PanShaderFix>(table).texture = new Texture2D();

		GameObject wall = Obj("BackWall", w, "BackWall", V(0, 4, 16));
		Box(wall, V(24, 14, 1));
		Render(wall, "BackWall");
		// the theme's moving background (clouds, waves...)
		GameObject sky = Obj("Background", w, null, V(0, 6, 20));
		Render(sky, "Background" + theme);
		Add<BaseTextureAnimator>(sky).OffsetSpeed = new Vector2(0.02f, 0);

		// whatever falls off the table goes into the catcher
		GameObject catcher = Obj("Catcher", w, null, V(0, -5, 10));
		Box(catcher, V(80, 2, 80), true);
		Add<CatcherScript>(catcher);
		return world;
	}

	/// <summary>
	/// Each size serves both as the block's box collider and for placing it on its surface. Shapes
	/// not listed, including Cube, are 1x1x1.
	/// </summary>
	static Vector3 ShapeSize(BS shape)
	{
		switch (shape)
		{
			case BS.eBS_Pyramide: return V(1, 0.9f, 1);
			case BS.eBS_Sphere: return V(0.9f, 0.9f, 0.9f);
			case BS.eBS_Box: return V(1.6f, 0.6f, 0.8f);
			case BS.eBS_Cylinder: return V(0.7f, 1.4f, 0.7f);
			default: return V(1, 1, 1);
		}
	}

	// The blocks on the table (the tutorial's OnTableObjects: a fresh copy replaces them after the clip).
	static GameObject BuildBlocks(Spec spec)
	{
		GameObject root = Root("Blocks");
		int n = 0;
		foreach (Blk b in spec.Blocks)
		{
			Vector3 size = ShapeSize(b.Shape);
			// The running count keeps names unique within a level. For example, the first block of
			// level 1_1 is "WoodCube1" and the second is "WoodCube2".
			string name = b.Mat.name + b.Shape.ToString().Replace("eBS_", "") + (++n);
			// Light blocks get their own tag, LightBlock, instead of Block. Host lists both tags
			// as objects on the screen.
			GameObject go = Obj(name, root.transform, b.Light ? "LightBlock" : "Block", V(b.X, b.Y + size.y / 2 + 0.005f, b.Z));
			Box(go, size);
			Body(go, 1f);
			Render(go, b.Mat.name);
			BlockScript bs = Add<BlockScript>(go);
			bs.m_BlockShape = b.Shape;
			bs.m_Score = 100;
			bs.m_MinVelocity = 2f;
			bs.m_LogicMaterialPrefab = b.Mat;
			// Copies the visual material's stage materials and effects into the block. The
			// material prefab must carry a BlockVisualMaterialScript, which every LevelParts
			// material gets.
			BlockVisualMaterialScript look = b.Mat.GetComponent<BlockVisualMaterialScript>();
			bs.m_HpMaterials = look.m_HpMaterials;
			bs.m_ZeroHpEffect = look.m_ZeroHpEffect;
			bs.m_SwitchHpStageEffect = look.m_SwitchHpStageEffect;
			bs.m_GiftBonusPrefab = b.Gift;
			bs.m_GiftActivationEffect = LevelParts.Sparks;
			if (b.Gift != null)
			{
				// the gift's sign above the block, always facing the camera
				GameObject sign = Obj("Sign", go.transform, null, go.transform.position + V(0, size.y / 2 + 0.3f, -0.6f));
				Render(sign, b.Gift.name + "Sign");
				Add<BillboardScript>(sign);
				Add<BaseTextureAnimator>(sign).OffsetSpeed = new Vector2(0, 0.5f);
			}
			if (b.Light)
				Add<ParticleEmitter>(Obj("Glow", go.transform));
			// Only in levels with a lights-out gift does every block get a diffuse material for
			// the dimmed light.
			if (spec.LightsOut)
				Add<BlockLightScript>(go).m_DiffuseMaterial = Mat(b.Mat.name + "Diffuse");
		}
		return root;
	}

	// LevelParamsScript: the star scores and the level's balls, in throw order.
	static GameObject BuildParams(Spec spec)
	{
		GameObject go = Root("LevelParams", null, "LevelParams");
		// Each block is worth 100 here. This matches bs.m_Score.
		int blocks = spec.Blocks.Length * 100, balls = spec.Balls.Length;
		// The three stars need, in order, 60 % of the block points, the block points plus 200, and
		// the block points plus 200 for every ball beyond two. For level 1_1, with 3 blocks and 5
		// balls, that is 180, 500 and 900. For level 2_2, with 4 blocks and 4 balls, it is 240,
		// 600 and 800.
		Add<LevelParamsScript>(go).m_StarsScore = new[] { Round(blocks * 0.6f), Round(blocks + 200), Round(blocks + 200 * (balls - 2)) };
		Add<BonusBallListScript>(go).m_BallsList = spec.Balls;
		return go;
	}

	/// <summary>
	/// Truncates to an int, then rounds to the nearest ten with halves going up. For example, 185
	/// gives 190 and 184.9 gives 180.
	/// </summary>
	static int Round(float v) { return ((int)v + 5) / 10 * 10; }

	// Screen rects as fractions of the screen, from its top-left corner (LevelScript scales them by the screen size).
	static LevelScript.BallControlParams Controls()
	{
		// Called once for each of LevelScript's three control fields, so each field gets its own
		// equal instance.
		return new LevelScript.BallControlParams
		{
			m_BallStartRect = new Rect(0, 0.55f, 1, 0.45f),		// touching here (or the ball) takes the ball
			m_BallInputRect = new Rect(0, 0, 1, 1),				// where the ball is let go...
			m_BallFarRect = new Rect(0.3f, 0.47f, 0.4f, 0.19f),	// ...aims here on the far plane (over the blocks)
			m_BallFarPlaneDistance = 12f,
			m_BallCoefN = 6.5f,
		};
	}

	// LevelScript (tag GameLogic) with MessagesScript, the ball locator and the far plane.
	static GameObject BuildLogic()
	{
		GameObject go = Root("GameLogic", null, "GameLogic");
		Audio(go);
		MessagesScript msgs = Add<MessagesScript>(go);
		msgs.MessagePregab = LevelParts.FloatLabel;
		msgs.m_iMaxMessages = 5;
		LevelScript ls = Add<LevelScript>(go);
		// Tagged Locator. The far plane sits 12 ahead of the ball's start, at z = 10, matching
		// m_BallFarPlaneDistance.
		ls.m_BallLocatorObject = Obj("BallLocator", go.transform, "Locator", BallOrigin);
		ls.m_BallFarPlaneObject = Obj("BallFarPlane", go.transform, null, BallOrigin + V(0, 0, 12));
		ls.m_BallControls_2_3 = Controls();
		ls.m_BallControls_3_4 = Controls();
		ls.m_BallControls_9_16 = Controls();
		ls.m_MaxBallSpeed = 60f;
		ls.m_DefaultBallPrefab = LevelParts.Ball;
		ls.m_GameManPrefab = MenuScene.GameManPrefab;
		ls.m_DestroyEffectsPrefab = LevelParts.BlockBreak;
		ls.m_NewBallSound = Clip("new_ball");
		ls.m_NewBonusBallSound = Clip("new_bonus_ball");
		ls.m_BonusBallSound = Clip("bonus_ball");
		ls.m_BonusOtherSound = Clip("bonus");
		ls.m_BlockDestroySound = Clip("block_destroy");
		ls.m_BlockHitBlockSounds = new[] { Clip("block_hit_1"), Clip("block_hit_2") };
		ls.m_DropBallSound = Clip("drop_ball");
		ls.m_TapStartSound = Clip("tap_start");
		ls.m_YouWinSound = Clip("you_win");
		ls.m_BallToScoreSound = Clip("ball_to_score");
		return go;
	}

	// The achievement stack and the panda (they stay when the HUD goes).
	static GameObject BuildStacks()
	{
		GameObject root = Root("Stacks");
		Transform r = root.transform;
		Add<AchStackScript>(Obj("AchStack", r, null, V(0, 5, 2))).MsgPrefabs = LevelParts.Achievements;

		// The panda is tagged Avatar and kept under Stacks, outside the HUD.
		GameObject panda = Obj("Panda", r, "Avatar", V(1.2f, 1.2f, -2));
		Add<AvatarScript>(panda);
		Add<SuperSprite>(Obj("PandaSprite", panda.transform));
		return root;
	}

	// The HUD's 3D part: the balls stack (next ball and the rest) and the message stack.
	static void BuildHudStacks(Transform r)
	{
		GameObject st = Obj("BallsStack", r, null, V(-1.1f, 1.1f, -2));
		BallsStackScript bs = Add<BallsStackScript>(st);
		bs.m_NextPrefabs = LevelParts.NextIcons;
		bs.m_OtherPrefabs = LevelParts.OtherIcons;
		// The NextLocator sits at the stack's own world position, and the other balls' locator
		// sits above and to its left.
		bs.m_NextLocator = Obj("NextLocator", st.transform, null, V(-1.1f, 1.1f, -2));
		bs.m_OtherLocator = Obj("OtherLocator", st.transform, null, V(-1.35f, 1.4f, -2));
		// Each locator is given a child from the start.
		Obj("Placeholder", bs.m_NextLocator.transform);
		Obj("Placeholder", bs.m_OtherLocator.transform);
		bs.m_Scale = 0.5f;
		bs.m_OtherUpDir = V(0, 1, 0);
		bs.m_OtherDist = 0.25f;
		bs.m_MaxOtherBalls = 4;
		// A chained assignment gives all four times 0.2 s.
		bs.AddingTime1 = bs.AddingTime2 = bs.RemovingTime1 = bs.RemovingTime2 = 0.2f;
		bs.AddingSound1 = bs.RemovingSound1 = Clip("stack_move");
		bs.AddingSound2 = bs.RemovingSound2 = Clip("stack_pop");
		bs.m_BallText = Text("BallsLeft", st.transform);
		// Smaller gaps and larger icons on the two screen sizes that have overrides.
		Add<AndroidBallsOverride>(st).overrides = new[] {
			new AndroidBallsOverride.AndroidOverrides { resolution = R480, otherDist = 0.06f, scale = 0.6f },
			new AndroidBallsOverride.AndroidOverrides { resolution = R720, otherDist = 0.06f, scale = 0.6f } };
		Add<PanBallsFix>(st);

		MsgStackScript ms = Add<MsgStackScript>(Obj("MsgStack", r, null, V(0, 4, 2)));
		ms.m_MsgPrefab = LevelParts.Msg;
		ms.m_StrikeMsgPrefab = LevelParts.StrikeMsg;
		ms.m_WaitTime = 1f;
	}

	// The first level's tutorial clip: the ball is moved and thrown, texts and sprites change, the panda talks.
	static GameObject BuildTutorial(GameObject tableObjects)
	{
		// The tutorial actions below name, in m_RunAfter, the action each one follows. ShowHint
		// follows none. ShowFinger follows ShowHint, and PressFinger follows ShowFinger.
		// MoveFinger and MoveBall both follow PressFinger. ThrowBall follows MoveFinger.
		// PandaTalks and PandaVoice follow ThrowBall. ReleaseFinger follows PandaTalks, and
		// HideHint and HideFinger both follow ReleaseFinger.
		GameObject root = Root("Tutorial", null, "TutorialClipMan");
		Transform r = root.transform;
		TutorialClipManScript clip = Add<TutorialClipManScript>(root);
		clip.OnTableObjects = tableObjects;
		clip.m_StartTime = 1f;
		TutorialScript card = Add<TutorialScript>(root);
		card.m_TutorialPrefab = LevelParts.TutorialCard;
		card.m_TutorialText = "TUTORIAL_GOAL";

		SpriteText hint = Text("TutorialHint", r);
		hint.gameObject.tag = "TutorialText";
		Add<AvalonLocalized>(hint.gameObject).tag = "TUTORIAL_AIM";
		PackedSprite finger = Sprite("Finger", r, V(0, 1.2f, -2));

		TutorialClipTextColorChangeActionScript text = Action<TutorialClipTextColorChangeActionScript>("ShowHint", r, null, 0.5f, true);
		text.m_Text = hint;
		text.m_ColorFrom = new Color(1, 1, 1, 0);
		text.m_ColorTo = new Color(1, 1, 1, 1);
		TutorialClipSpriteColorChangeActionScript show = Action<TutorialClipSpriteColorChangeActionScript>("ShowFinger", r, text, 0.3f);
		show.m_Sprite = finger;
		show.m_ColorFrom = new Color(1, 1, 1, 0);
		show.m_ColorTo = new Color(1, 1, 1, 1);
		TutorialClipSpriteAnimChangeActionScript press = Action<TutorialClipSpriteAnimChangeActionScript>("PressFinger", r, show, 0.2f);
		press.m_Sprite = finger;
		press.m_AnimName = "Press";
		TutorialClipSpriteMoveActionScript move = Action<TutorialClipSpriteMoveActionScript>("MoveFinger", r, press, 0.6f);
		move.m_Sprite = finger;
		move.m_ToPosition = V(0, 2.2f, -2);
		// The ball ends 0.9 above its start point, where the finger's move ends too.
		Action<TutorialClipBallMoveActionScript>("MoveBall", r, press, 0.6f).m_ToPosition = BallOrigin + V(0, 0.9f, 0);
		// Thrown almost straight ahead in +z at 24, dipping slightly.
		TutorialClipBallThrowActionScript thr = Action<TutorialClipBallThrowActionScript>("ThrowBall", r, move, 0.1f, true);
		thr.m_BallVelocity = V(0, -1.3f, 24f);
		TutorialClipPandaReplicaActionScript talk = Action<TutorialClipPandaReplicaActionScript>("PandaTalks", r, thr, 1.5f, true);
		TutorialClipAudioActionScript voice = Action<TutorialClipAudioActionScript>("PandaVoice", r, thr, 1.5f);
		voice.m_Audio = Audio(voice.gameObject, Clip("panda_tutorial"));
		TutorialClipSpriteAnimChangeActionScript release = Action<TutorialClipSpriteAnimChangeActionScript>("ReleaseFinger", r, talk, 0.2f);
		release.m_Sprite = finger;
		release.m_AnimName = "Release";
		TutorialClipTextColorChangeActionScript hide = Action<TutorialClipTextColorChangeActionScript>("HideHint", r, release, 0.3f);
		hide.m_Text = hint;
		// Swaps ShowHint's colours, so the hint fades from opaque back to clear. HideFinger does
		// the same for the finger.
		hide.m_ColorFrom = text.m_ColorTo;
		hide.m_ColorTo = text.m_ColorFrom;
		TutorialClipSpriteColorChangeActionScript away = Action<TutorialClipSpriteColorChangeActionScript>("HideFinger", r, release, 0.3f);
		away.m_Sprite = finger;
		away.m_ColorFrom = show.m_ColorTo;
		away.m_ColorTo = show.m_ColorFrom;
		return root;
	}

	/// <summary>
	/// The checkPoint flag is passed on unchanged. In this clip, ShowHint, ThrowBall and PandaTalks
	/// set it.
	/// </summary>
	static A Action<A>(string name, Transform parent, TutorialActionScript after, float duration, bool checkPoint = false) where A : TutorialActionScript
	{
		A a = Add<A>(Obj(name, parent));
		a.m_RunAfter = after;
		a.m_Duration = duration;
		a.CheckPoint = checkPoint;
		return a;
	}

	// A sound of a screen: AudioSourceHelperScript plays its AudioSource.
	static AudioSourceHelperScript Sound(string clip, Transform parent)
	{
		// The object is named "Sound_" plus the clip name, so each sound of a screen has its own
		// object and clip.
		GameObject go = Obj("Sound_" + clip, parent);
		Audio(go, Clip(clip));
		return Add<AudioSourceHelperScript>(go);
	}

	// The level's MenuContainerScript with its screens, and the fade control.
	static GameObject BuildMenus(LevelScript level)
	{
		// Placed at z = -20, in front of the UiCamera at z = -30.
		GameObject root = Root("MenuContainer", null, "MenuContainer", V(0, 0, -20));
		MenuContainerScript mc = Add<MenuContainerScript>(root);
		Add<SetRenderCameraScript>(root).CameraTag = "UiCamera";
		Transform r = root.transform;
		// MenuScene.BuildFade builds the fade object under this container.
		mc.m_FadeObject = MenuScene.BuildFade(r);
		mc.m_DebugGameManPrefab = MenuScene.GameManPrefab;
		mc.DebugMenu = State.Unknow;
		// Host.MenuState reports the state of the first entry whose object is active in the
		// hierarchy. The entry order matters only if more than one is active.
		mc.m_GuiObjects = new[] {
			Gui(State.Hud, BuildHud(r, level)),
			Gui(State.LevelComplete, BuildComplete(r)),
			Gui(State.GameOver, BuildGameOver(r)),
			Gui(State.SkipLevel, BuildSkip(r)),
		};
		return root;
	}

	static MenuContainerScript.GuiObject Gui(State s, GameObject o) { return new MenuContainerScript.GuiObject { State = s, Obj = o }; }

	// EZ GUI's placement of a control on the screen (pixels from the bottom-left), moved by the Android fixes on big screens.
	static EZScreenPlacement Place(Component c, float x, float y)
	{
		// Positions are in pixels from the bottom-left, with z = 2. Pause at 300, 460 and the
		// panel at 160, 240 fit a 320x480 screen.
		EZScreenPlacement p = Add<EZScreenPlacement>(c.gameObject);
		p.screenPos = V(x, y, 2);
		return p;
	}

	static GameObject BuildHud(Transform parent, LevelScript level)
	{
		GameObject go = Obj("Hud", parent);
		HudScript hud = Add<HudScript>(go);
		Transform t = go.transform;

		hud.m_HudObject = Obj("HudObject", t);
		Transform h = hud.m_HudObject.transform;
		hud.m_PauseBtn = Button("PauseBtn", h);
		Place(hud.m_PauseBtn, 300, 460);
		// The multipliers are the ratios of the two override screens to 320x480. For 480x800 that
		// is 480/320 = 1.5 and 800/480 ≈ 1.66. For 720x1280 it is 2.25 and ≈ 2.66.
		Add<AndroidPoseOverride>(hud.m_PauseBtn.gameObject).overrides = new[] {
			new AndroidPoseOverride.AndroidOverrides { resolution = R480, multiplier = new Vector2(1.5f, 1.66f) },
			new AndroidPoseOverride.AndroidOverrides { resolution = R720, multiplier = new Vector2(2.25f, 2.66f) } };
		hud.m_HudRestartBtn = Button("HudRestartBtn", h);
		Place(hud.m_HudRestartBtn, 260, 460);
		// 480x800 by PanPoseFix, 720x1280 by PanPoseHDFix (one fix a screen, as for the pause button)
		PanPoseFix restartFix = Add<PanPoseFix>(hud.m_HudRestartBtn.gameObject);
		restartFix.multiplier = new Vector2(1.5f, 1.66f);
		restartFix.includeHD = false;
		Add<PanPoseHDFix>(hud.m_HudRestartBtn.gameObject).multiplier = new Vector2(2.25f, 2.66f);

		LocalText("LevelCaption", h, "HUD_LEVEL");
		hud.m_LevelText = Text("LevelText", h);
		Add<PanFontFix>(hud.m_LevelText.gameObject).charactersize = 0.12f;
		LocalText("ScoreCaption", h, "HUD_SCORE");
		hud.m_ScoreText = Text("ScoreText", h, "0");
		Add<AndroidFontOverride>(hud.m_ScoreText.gameObject).overrides = new[] {
			new AndroidFontOverride.AndroidOverrides { resolution = R480, charactersize = 1.5f, maxWidth = 200 },
			new AndroidFontOverride.AndroidOverrides { resolution = R720, charactersize = 2.25f, maxWidth = 300 } };
		hud.m_BallsText = Text("BallsText", h);
		Add<PanFontSuperHDFix>(hud.m_BallsText.gameObject).charactersize = 0.16f;
		hud.m_ProgressBar = Child<UIProgressBar>("StarProgress", h);
		hud.m_ProgressBar.width = 100;
		hud.m_ProgressBar.height = 10;
		Add<AndroidSizeOverride>(hud.m_ProgressBar.gameObject).overrides = new[] {
			new AndroidSizeOverride.AndroidOverrides { resolution = R480, toSmall = false },
			new AndroidSizeOverride.AndroidOverrides { resolution = R720, toSmall = false, isScale = true } };
		Add<PanSizeSuperHDFix>(hud.m_ProgressBar.gameObject).toSmall = false;
		// The HUD's avatar plate is handed to the LevelScript, not to the HudScript.
		level.AvatarPlate = Sprite("AvatarPlate", h);
		// The balls and message stacks hang under the Hud, next to HudObject rather than inside
		// it.
		BuildHudStacks(t);
		Add<PanSizeFixPocketSprite>(level.AvatarPlate.gameObject);

		hud.m_PauseObject = Obj("PauseObject", t);
		hud.m_PausePanel = Child<UIPanel>("PausePanel", hud.m_PauseObject.transform);
		Transform p = hud.m_PausePanel.transform;
		Place(hud.m_PausePanel, 160, 240).ResolutionFlag = 1;
		// Both pause panel transitions use an offset of 480 pixels downward, a full screen height
		// in the 320x480 placement.
		hud.m_PausePanel.GetTransition(0).animParams[0].vec = V(0, -480, 0);
		hud.m_PausePanel.GetTransition(1).animParams[0].vec2 = V(0, -480, 0);
		LocalText("PauseTitle", p, "PAUSE_TITLE");
		hud.m_PlayBtn = LocalButton("PlayBtn", p, "PAUSE_RESUME");
		hud.m_RestartBtn = LocalButton("RestartBtn", p, "PAUSE_RESTART");
		hud.m_HelpBtn = LocalButton("HelpBtn", p, "PAUSE_HELP");
		hud.m_LevelSelectBtn = LocalButton("LevelSelectBtn", p, "PAUSE_LEVEL_SELECT");
		hud.m_SfxStateButton = Toggle("Sfx", p, "SOUND");
		hud.m_MusicStateButton = Toggle("Music", p, "MUSIC");
		return go;
	}

	// A two-state button: the On button shows while on (a tap turns it off), the Off button while off.
	static GUIStateButton Toggle(string name, Transform parent, string key)
	{
		// The caption sits on the parent object, so it shows with either state. Tapping uses the
		// names of the "OnBtn" and "OffBtn" children.
		GameObject go = Obj(name, parent);
		LocalText(name + "Caption", go.transform, key);
		GUIStateButton s = Add<GUIStateButton>(go);
		s.TrueState = Button(name + "OnBtn", go.transform);
		s.FalseState = Button(name + "OffBtn", go.transform);
		return s;
	}

	static GameObject BuildComplete(Transform parent)
	{
		GameObject go = Obj("LevelComplete", parent);
		GUILevelCompleteMenuScript m = Add<GUILevelCompleteMenuScript>(go);
		Transform t = go.transform;
		// Depends on BuildWorld having set s_UiCamera for this same scene.
		m.RenderCamera = s_UiCamera;
		LocalText("CompleteTitle", t, "LEVEL_COMPLETE");
		m.m_NextLevelBtn = LocalButton("NextBtn", t, "NEXT");
		m.m_RestartBtn = LocalButton("RestartBtn", t, "PAUSE_RESTART");
		m.m_LevelSelectBtn = LocalButton("LevelSelectBtn", t, "PAUSE_LEVEL_SELECT");
		m.m_WaitTime = 0.5f;
		m.m_ScoreTime = 1f;
		m.m_AnimatedBox = Obj("Stars", t);
		m.m_StarLocators = new GameObject[3];
		// Three star places, at x = -1, 0 and 1, one unit up, inside the animated box.
		for (int i = 0; i < 3; i++) m.m_StarLocators[i] = Obj("StarPlace" + (i + 1), m.m_AnimatedBox.transform, null, V(i - 1, 1, -20));
		m.m_SolidStarPrefab = LevelParts.SolidStar;
		m.m_EmptyStarPrefab = LevelParts.EmptyStar;
		m.m_ScoreText = LocalText("ScoreCaption", t, "HUD_SCORE");
		m.m_ScoreValue = Text("ScoreValue", t);
		m.m_ScoreImproveText = LocalText("NewScoreCaption", t, "NEW_RECORD");
		m.m_ScoreImproveValue = Text("NewScoreValue", t);
		LocalText("BestCaption", t, "BEST_SCORE");
		m.m_BestScoreValue = Text("BestScoreValue", t);
		LocalText("LevelCaption", t, "HUD_LEVEL");
		m.m_LevelValue = Text("LevelValue", t);
		m.m_NewRecord = LocalText("NewRecord", t, "NEW_RECORD").gameObject;
		FloatAnimatorScript fl = Add<FloatAnimatorScript>(m.m_NewRecord);
		fl.StartValue = -0.5f;
		fl.EndValue = 0;
		fl.Coef = 2;
		fl.Duration = 0.5f;
		m.m_NewThemeOpened = LocalText("NewThemeOpened", t, "NEW_THEME_OPENED");
		m.m_BackObjectPlacement = Obj("ObjectPlace", t);
		m.m_BackObjectUnknow = LevelParts.UnknownObject;
		// Each array holds four entries, in clip order from star_empty to star_3 and from
		// panda_sad to panda_great.
		m.m_StarsSounds = new[] { Sound("star_empty", t), Sound("star_1", t), Sound("star_2", t), Sound("star_3", t) };
		m.m_AvatarSounds = new[] { Sound("panda_sad", t), Sound("panda_ok", t), Sound("panda_good", t), Sound("panda_great", t) };
		m.m_ShowingSound = Sound("complete_show", t);
		m.m_RewindSound = Sound("score_rewind", t);
		m.m_FinishSound = Sound("score_done", t);
		m.m_NewRecordSound = Sound("new_record", t);
		m.AvatarPlate = Sprite("AvatarPlate", t);
		Add<SuperSprite>(Obj("PandaFace", t));
		return go;
	}

	static GameObject BuildGameOver(Transform parent)
	{
		GameObject go = Obj("GameOver", parent);
		GUIGameOverMenuScript m = Add<GUIGameOverMenuScript>(go);
		Transform t = go.transform;
		LocalText("GameOverTitle", t, "GAME_OVER");
		LocalText("NoBalls", t, "NO_BALLS");
		// Both panels hold buttons named RestartBtn and LevelSelectBtn. Host's tap reaches the
		// first active object with that name in Engine.AllObjects order.
		m.m_WithNextBtnPanel = Obj("WithNext", t);
		m.m_Next_NextBtn = LocalButton("NextBtn", m.m_WithNextBtnPanel.transform, "NEXT");
		m.m_Next_RestartBtn = LocalButton("RestartBtn", m.m_WithNextBtnPanel.transform, "PAUSE_RESTART");
		m.m_Next_LevelSelectBtn = LocalButton("LevelSelectBtn", m.m_WithNextBtnPanel.transform, "PAUSE_LEVEL_SELECT");
		m.m_WithoutNextBtnPanel = Obj("WithoutNext", t);
		m.m_RestartBtn = LocalButton("RestartBtn", m.m_WithoutNextBtnPanel.transform, "PAUSE_RESTART");
		m.m_LevelSelectBtn = LocalButton("LevelSelectBtn", m.m_WithoutNextBtnPanel.transform, "PAUSE_LEVEL_SELECT");
		LocalText("LevelCaption", t, "HUD_LEVEL");
		m.m_LevelValue = Text("LevelValue", t);
		m.AvatarPlate = Sprite("AvatarPlate", t);
		m.m_ShowingSound = Sound("game_over", t);
		m.m_AvatarSprite = Add<SuperSprite>(Obj("PandaFace", t));
		m.m_AvatarSound = Sound("panda_sad", t);
		return go;
	}

	static GameObject BuildSkip(Transform parent)
	{
		GameObject go = Obj("SkipLevel", parent);
		GUISkipLevelMenuScript m = Add<GUISkipLevelMenuScript>(go);
		Transform t = go.transform;
		LocalText("SkipTitle", t, "SKIP_LEVEL");
		m.m_WithNextBtnPanel = Obj("WithNext", t);
		Transform p = m.m_WithNextBtnPanel.transform;
		// The skip button fills the "next" slot of the skip screen's with-next panel. This screen
		// has no panel without a next button.
		m.m_Next_NextBtn = LocalButton("SkipBtn", p, "SKIP");
		m.m_Next_RestartBtn = LocalButton("RestartBtn", p, "PAUSE_RESTART");
		m.m_Next_LevelSelectBtn = LocalButton("LevelSelectBtn", p, "PAUSE_LEVEL_SELECT");
		LocalText("LevelCaption", t, "HUD_LEVEL");
		m.m_LevelValue = Text("LevelValue", t);
		m.AvatarPlate = Sprite("AvatarPlate", t);
		m.m_ShowingSound = Sound("skip_show", t);
		m.m_AvatarSprite = Add<SuperSprite>(Obj("PandaFace", t));
		m.m_AvatarSound = Sound("panda_sad", t);
		return go;
	}
}
