// The level scenes' prefabs, built in code as the game's Unity prefabs held them (art is blank): the balls, the gifts of
// the bonus blocks, the blocks' logic materials, effects, messages, achievement pop-ups, ball stack icons, stars and
// the collectable objects that fly behind the table.
using System.Collections.Generic;
using UnityEngine;
using static Kit;
using BT = BaseBonusScript.eBonusType;
using OT = BackObjectsListScript.Types;

public static class LevelParts
{
	public static GameObject Ball, HeavyBall, BigBall, DoubleBall, TripleBall, GlassBall, AcidBall, ClayBall, Bomb, TripleFire;
	public static GameObject ScoreBonus, ScoreX2Bonus, ExtraBallBonus, ExplosionBonus, LightsOutBonus, LightBonus, RandomBonus;
	public static GameObject Wood, Stone, Glass, Ice;
	public static GameObject Puff, Sparks, Shatter, Explosion, BlockBreak;
	public static GameObject Msg, StrikeMsg, FloatLabel, TutorialCard, SolidStar, EmptyStar, UnknownObject;
	public static GameObject[] Achievements, NextIcons, OtherIcons;
	static readonly Dictionary<OT, GameObject> s_Flying = new Dictionary<OT, GameObject>(), s_Icons = new Dictionary<OT, GameObject>();

	// Builds every prefab (again after Engine.Reset).
	public static void Build()
	{
		s_Flying.Clear();
		s_Icons.Clear();
		BuildEffects();
		BuildMaterials();
		BuildBalls();
		BuildBonuses();
		BuildUi();
	}

	// An effect: particle systems switched on and off by EffectsScript, which then removes the effect.
	static GameObject Effect(string name, float length, Transform parent, params string[] systems)
	{
		GameObject go = parent != null ? Obj(name, parent) : Prefab(name);
		EffectsScript fx = Add<EffectsScript>(go);
		fx.m_ParticleSystems = new GameObject[systems.Length];
		fx.m_StartTime = new float[systems.Length];
		fx.m_EndTime = new float[systems.Length];
		for (int i = 0; i < systems.Length; i++)
		{
			GameObject ps = Obj(systems[i], go.transform);
			ParticleSystem p = Add<ParticleSystem>(ps);
			p.startSize = 0.3f;
			p.startLifetime = length;
			Add<ParticleAppearScript>(ps).AppearTime = length / 2;
			fx.m_ParticleSystems[i] = ps;
			fx.m_StartTime[i] = i * 0.1f;
			fx.m_EndTime[i] = length;
		}
		return go;
	}

	static void BuildEffects()
	{
		Puff = Effect("Puff", 0.5f, null, "Smoke");
		Sparks = Effect("Sparks", 0.3f, null, "Sparkles");
		// the shards of a broken block; the holder goes once its effect is gone
		Shatter = Prefab("Shatter");
		Add<AutoDestoyNullChildrenScript>(Shatter).m_FreqUpdate = 10;
		Effect("Shards", 0.6f, Shatter.transform, "Debris");
		// an explosion shakes the camera
		Explosion = Effect("Explosion", 0.8f, null, "Fire", "Smoke");
		CameraExplosionScript shake = Add<CameraExplosionScript>(Explosion);
		shake.m_MaxRadius = 0.3f;
		shake.m_ExplosionTime = 0.6f;
		shake.m_Speed = 6f;
		// LevelScript's effect where a block leaves: a puff, then sparks
		BlockBreak = Prefab("BlockBreak");
		AdvancedEffectsScript adv = Add<AdvancedEffectsScript>(BlockBreak);
		adv.m_PSPrefabs = new[] { Puff, Sparks };
		adv.m_StartTimes = new[] { 0f, 0.1f };
		adv.m_CycleTime = 0.3f;
		adv.m_NumCycles = 1;
	}

	// A block material: its logic (hp, stages, mass) and its look (hp stage materials, effects).
	static GameObject Material(string name, int hp, int[] stages, float threshold, float mass, float score, float other, bool fireproof = false)
	{
		GameObject go = Prefab(name);
		BlockLogicMaterialScript l = Add<BlockLogicMaterialScript>(go);
		l.m_MaxHp = hp;
		l.m_HpStages = stages;
		l.m_HitThershold = threshold;
		l.m_MassCoef = mass;
		l.m_ScoreCoef = score;
		l.m_OtherHitInfluence = other;
		l.m_IgnoreDestroyPower = fireproof;
		BlockVisualMaterialScript v = Add<BlockVisualMaterialScript>(go);
		v.m_HpMaterials = new Material[stages.Length];
		for (int i = 0; i < stages.Length; i++) v.m_HpMaterials[i] = Mat(name + "Damaged" + (i + 1));
		v.m_ZeroHpEffect = Shatter;
		v.m_SwitchHpStageEffect = Puff;
		return go;
	}

	static void BuildMaterials()
	{
		Wood = Material("Wood", 100, new[] { 60, 30 }, 4, 1f, 1f, 0.5f);
		Stone = Material("Stone", 300, new[] { 200, 100 }, 8, 2.5f, 2f, 0.3f, true);
		Glass = Material("Glass", 20, new[] { 10 }, 2, 0.6f, 1.5f, 1f);
		Ice = Material("Ice", 60, new[] { 30 }, 3, 0.8f, 1.2f, 0.8f);
	}

	// A ball prefab (tag Ball) of the given script and bonus type.
	static B MakeBall<B>(string name, BT type, string msg, float radius, float mass, float power = 1f, bool shadow = true) where B : BallScript
	{
		GameObject go = Prefab(name, "Ball");
		Sphere(go, radius);
		Body(go, mass);
		Render(go, name);
		Audio(go, Clip(name + "_loop"));
		B b = Add<B>(go);
		b.m_Type = type;
		b.m_BonusMsg = msg;
		b.m_Score = 10;
		b.m_HitPowerCoef = power;
		b.m_BlockHitSound = Clip("ball_hit_block");
		b.m_TableHitSound = Clip("ball_hit_table");
		b.m_ThrowBallSound = Clip("ball_throw");
		b.m_BlockDestroyPrefab = Sparks;
		if (shadow)
		{
			GameObject s = Obj("Shadow", go.transform, null, V(0, -radius, 0));
			Render(s, "BallShadow");
			Add<ShadowScript>(s).m_fVisibleDist = 10f;
		}
		return b;
	}

	// A ball that splits in flight into count balls of the part prefab.
	static GameObject Splitting(string name, BT type, string msg, GameObject part, int count, float spread)
	{
		BallTripleFireScript b = MakeBall<BallTripleFireScript>(name, type, msg, 0.3f, 1.5f);
		b.m_FireBallPrefab = part;
		b.m_BallCount = count;
		b.m_fSpreadAngle = spread;
		b.m_fTime = 0.25f;
		return b.gameObject;
	}

	// A ball that destroys what it touches for a while (fire, acid), then burns out.
	static GameObject Burning(string name, BT type, string msg, string fx)
	{
		BallFireScript b = MakeBall<BallFireScript>(name, type, msg, 0.25f, 1f);
		b.m_ActiveTime = 2.5f;
		b.m_DestroyingTime = 0.5f;
		b.m_ChildEffect = Obj(fx, b.transform);
		Add<ParticleEmitter>(b.m_ChildEffect);
		b.m_SelfDestroyEffect = Puff;
		return b.gameObject;
	}

	static void BuildBalls()
	{
		Ball = MakeBall<BallScript>("Ball", BT.eBonus_NotBonus, null, 0.25f, 1f).gameObject;
		HeavyBall = MakeBall<BallScript>("HeavyBall", BT.eBonus_HeavyBall, "BALL_HEAVY", 0.25f, 4f, 2f).gameObject;
		BigBall = MakeBall<BallScript>("BigBall", BT.eBonus_BigBall, "BALL_BIG", 0.45f, 2f, 1.5f).gameObject;
		GlassBall = MakeBall<BallScript>("GlassBall", BT.eBonus_GlassBall, "BALL_GLASS", 0.25f, 0.6f, 3f).gameObject;
		AcidBall = Burning("AcidBall", BT.eBonus_AcidBall, "BALL_ACID", "AcidDrops");
		GameObject firePart = Burning("FireBall", BT.eBonus_TrippleFireBall, "BALL_FIRE", "Flames");
		TripleFire = Splitting("TripleFireBall", BT.eBonus_TrippleFireBall, "BALL_TRIPLE_FIRE", firePart, 3, 12f);
		DoubleBall = Splitting("DoubleBall", BT.eBonus_DoubleSimpleBall, "BALL_DOUBLE", Ball, 2, 8f);
		TripleBall = Splitting("TripleBall", BT.eBonus_TripleSimpleBall, "BALL_TRIPLE", Ball, 3, 12f);

		BallBombScript bomb = MakeBall<BallBombScript>("Bomb", BT.eBonus_Bomb, "BALL_BOMB", 0.3f, 1.5f);
		bomb.m_ExplosionPrefab = Explosion;
		bomb.m_BombAffectRadius = 4f;
		bomb.m_BombPower = 12f;
		Bomb = bomb.gameObject;

		// clay: four lumps that fly apart on the first hit, each pushed away from the ball's centre (its Locator)
		BallClayScript clay = MakeBall<BallClayScript>("ClayBall", BT.eBonus_ClayBall, "BALL_CLAY", 0.3f, 2f, 1f, false);
		clay.m_ExplosionPower = 2f;
		for (int i = 0; i < 4; i++)
		{
			Vector3 dir = V(i % 2 == 0 ? -1 : 1, 0.5f, i < 2 ? -1 : 1);
			GameObject lump = Obj("ClayLump", clay.transform, null, dir * 0.12f);
			Sphere(lump, 0.12f);
			Render(lump, "Clay");
			BallClayPartScript part = Add<BallClayPartScript>(lump);
			part.m_Type = BT.eBonus_ClayBall;
			part.m_Score = 0;
			part.m_fLiveTime = 2f;
			part.m_ExplodePower = 2f;
			part.m_ExplodeRadius = 1f;
			part.m_EffectPrefab = Puff;
			Obj("Push", lump.transform, "Locator", dir * 0.3f);
		}
		ClayBall = clay.gameObject;
	}

	// A bonus block's gift (tag Bonus: instantiated where the block was hit).
	static B Gift<B>(string name, BT type, string tag = "Bonus") where B : BaseBonusScript
	{
		B b = Add<B>(Prefab(name, tag));
		b.m_Type = type;
		return b;
	}

	static void BuildBonuses()
	{
		ScoreBonusScript score = Gift<ScoreBonusScript>("ScoreBonus", BT.eBonus_Score);
		score.m_Score = 300;
		score.m_BonusMsg = "BONUS_SCORE";
		ScoreBonus = score.gameObject;
		ScoreX2BonusScript x2 = Gift<ScoreX2BonusScript>("ScoreX2Bonus", BT.eBonus_ScoreX2);
		x2.m_BonusMsg = "BONUS_SCORE_X2";
		ScoreX2Bonus = x2.gameObject;
		ExtraBallBonusScript extra = Gift<ExtraBallBonusScript>("ExtraBallBonus", BT.eBonus_ExtraBall);
		extra.m_BonusMsg = "BONUS_EXTRA_BALL";
		ExtraBallBonus = extra.gameObject;
		ExplosionBonusScript boom = Gift<ExplosionBonusScript>("ExplosionBonus", BT.eBonus_Explosion);
		boom.m_BonusMsg = "BONUS_EXPLOSION";
		boom.m_AffectRadius = 4f;
		boom.m_Power = 12f;
		boom.m_EffectPrefab = Explosion;
		ExplosionBonus = boom.gameObject;
		// lights out: every light and glowing block dims for two throws
		LightBonusScript off = Gift<LightBonusScript>("LightsOutBonus", BT.eBonus_NotBonus);
		off.m_Msg = "BONUS_LIGHT";
		LightsOutBonus = off.gameObject;
		// the light block's own gift (tag LightBonus): the block keeps standing when hit
		LightBonus = Gift<LightBonusScript>("LightBonus", BT.eBonus_NotBonus, "LightBonus").gameObject;
		RandomBonus = Prefab("RandomBonus", "RandomBonus");
		Add<RandomBonusScript>(RandomBonus).m_BonusPrefabs = new[] { ScoreBonus, ScoreX2Bonus, ExtraBallBonus, BigBall };
	}

	// A message that grows, waits, jumps up and fades (MsgStackScript's items).
	static GameObject MsgPrefab(string name)
	{
		GameObject go = Prefab(name);
		MsgScript m = Add<MsgScript>(go);
		m.m_Text = Text("MsgText", go.transform);
		m.m_MovingOffset = V(0, 0.2f, 0);
		m.m_JumpOffset = V(0, 0.5f, 0);
		m.m_AppearingTime = 0.3f;
		m.m_WaitingTime = 0.6f;
		m.m_NormalizingTime = 0.3f;
		m.m_IdleTime = 0.8f;
		m.m_HiddingTime = 0.5f;
		m.m_AppearMaxScale = 1.5f;
		return go;
	}

	static GameObject Star(string name, string text)
	{
		GameObject go = Prefab(name);
		Add<PackedSprite>(go);
		Add<Animation>(go);
		Text("Star", go.transform, text);
		return go;
	}

	static void BuildUi()
	{
		Msg = MsgPrefab("Msg");
		StrikeMsg = MsgPrefab("StrikeMsg");
		// the floating label of MessagesScript (two GUITexts: text and shadow)
		FloatLabel = Prefab("FloatLabel");
		FloatAnimatorScript fa = Add<FloatAnimatorScript>(FloatLabel);
		fa.StartValue = 0;
		fa.EndValue = 0.5f;
		fa.Coef = 2;
		fa.Duration = 1;
		Add<DoubleLabelScript>(FloatLabel);
		Add<GUIText>(Obj("Label", FloatLabel.transform));
		Add<GUIText>(Obj("LabelShadow", FloatLabel.transform));
		// TutorialScript's card: a text the game fills (tag TutorialText)
		TutorialCard = Prefab("TutorialCard");
		Text("CardText", TutorialCard.transform).gameObject.tag = "TutorialText";

		// one achievement pop-up per AchieveManScript.EAchieve value, in order
		System.Array achs = System.Enum.GetValues(typeof(AchieveManScript.EAchieve));
		Achievements = new GameObject[achs.Length];
		for (int i = 0; i < achs.Length; i++)
		{
			GameObject go = Prefab("Ach_" + achs.GetValue(i));
			AchScript a = Add<AchScript>(go);
			a.m_Text = Text("AchText", go.transform);
			a.m_OutScreenPos = V(0, 1, 0);
			a.m_InScreenPos = V(0, 0, 0);
			a.m_AppearingTime = 0.3f;
			a.m_WaitTime = 0.6f;
			a.m_PulseInTime = 0.2f;
			a.m_PulseOutTime = 0.2f;
			a.m_WaitAgainTime = 0.6f;
			a.m_DisappearingTime = 0.3f;
			Achievements[i] = go;
		}

		// the balls stack's icons, by ball type (index = BaseBonusScript.eBonusType)
		int types = System.Enum.GetValues(typeof(BT)).Length;
		NextIcons = new GameObject[types];
		OtherIcons = new GameObject[types];
		for (int i = 0; i < types; i++)
		{
			string n = ((BT)i).ToString().Replace("eBonus_", "");
			Render(NextIcons[i] = Prefab("Next_" + n), "Icon" + n);
			Render(OtherIcons[i] = Prefab("Icon_" + n), "Icon" + n);
		}

		SolidStar = Star("SolidStar", "star");
		EmptyStar = Star("EmptyStar", "no star");
		UnknownObject = Prefab("UnknownObject");
		Add<PackedSprite>(UnknownObject);
		Text("ObjectName", UnknownObject.transform, "?");
	}

	// The complete screen's icon of a collected object.
	public static GameObject Icon(OT type)
	{
		GameObject go;
		if (s_Icons.TryGetValue(type, out go)) return go;
		go = Prefab("Icon_" + type);
		Add<PackedSprite>(go);
		Text("ObjectName", go.transform, type.ToString());
		return s_Icons[type] = go;
	}

	// A collectable object (tag BackObject) that flies from one side to the other behind the table.
	public static GameObject Flying(OT type)
	{
		GameObject go;
		if (s_Flying.TryGetValue(type, out go)) return go;
		go = Prefab("Flying_" + type);
		Add<Animation>(go);
		FlightClip clip = Add<FlightClip>(go);
		clip.m_From = V(-5, 2.8f, 13.5f);
		clip.m_To = V(5, 3.2f, 13.5f);
		clip.m_Time = 6f;
		GameObject body = Obj(type.ToString(), go.transform, "BackObject");
		Box(body, V(0.8f, 0.8f, 0.8f));
		Render(body, type.ToString());
		Audio(body, Clip(type + "_sound"));
		BackObjectsScript bo = Add<BackObjectsScript>(body);
		bo.m_Type = type;
		bo.m_DestroyPrefab = Sparks;
		bo.m_DestroyAgainPrefab = Puff;
		bo.m_Duration = 6f;
		bo.m_fStartFallSpeed = 1f;
		bo.m_fFallGravity = 9f;
		return s_Flying[type] = go;
	}
}

// Stand-in for the flying objects' animation clips (the art's curves that Unity's Animation plays): while the
// object's Animation is enabled, it moves from m_From to m_To over m_Time, rising and falling a little.
public class FlightClip : MonoBehaviour
{
	public Vector3 m_From, m_To;
	public float m_Time = 5f;
	float m_Elapsed;

	void Awake() { transform.position = m_From; }

	void Update()
	{
		Animation anim = GetComponent<Animation>();
		if (anim != null && !anim.enabled) return;
		m_Elapsed += Time.deltaTime;
		float t = Mathf.Min(1f, m_Elapsed / m_Time);
		transform.position = Vector3.Lerp(m_From, m_To, t) + Vector3.up * (0.3f * Mathf.Sin(t * 12f));
	}
}
