// Rules of a level's play: throw speed from the drag, block hp and knock-out, the bonus blocks' gifts,
// the special balls, and each ball type counted into its statistic.
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Game;
using BT = BaseBonusScript.eBonusType;

public class PlayTests
{
	/// <summary>
	/// This is a shorthand for the running level's singleton; it is null when no level is loaded.
	/// </summary>
	static LevelScript Level { get { return LevelScript.Instance; } }

	/// <summary>
	/// Sends OnHitByBall straight to the named block with the given power and fire flag, so a hit
	/// can be tested without throwing a ball.
	/// </summary>
	static void Hit(string block, float power, bool fire = false)
	{
		BlockScript.HitInfo hit = new BlockScript.HitInfo { fHitPower = power, bDestroyPowered = fire };
		GameObject.Find(block).SendMessage("OnHitByBall", hit);
	}

	// 150 pixels up in the given time: 6.5 x the finger's speed on the ball's plane, at most 60
	[Theory]
	[InlineData(0.4f, 23.4f)]
	[InlineData(0.2f, 46.9f)]
	[InlineData(0.1f, 60f)]
	public void ThrowSpeedFollowsTheDragUpToTheMaximum(float seconds, float speed)
	{
		using (Game g = new Game())
		{
			g.Play(0, 0);
			GameObject ball = Level.BallObject;
			// The drag runs from y 150 to y 300 at x 160, which is 150 pixels straight up.
			g.Host.Drag(160, 150, 160, 300, seconds);
			Assert.Equal(speed, ball.rigidbody.velocity.magnitude, 0);
			// Checking that z carries over 90% of the speed shows the throw goes forward into the
			// scene rather than sideways.
			Assert.True(ball.rigidbody.velocity.z > 0.9f * speed);
		}
	}

	[Theory]
	[InlineData(160, 84, 160, 84, 0f)]		// a tap on the ball
	[InlineData(160, 400, 160, 470, 0.2f)]	// a drag begun above the ball's area
	public void ATapOrADragOutsideTheBallsAreaThrowsNothing(float x1, float y1, float x2, float y2, float seconds)
	{
		using (Game g = new Game())
		{
			g.Play(0, 0);
			GameObject ball = Level.BallObject;
			Vector3 origin = ball.transform.position;
			// A row with zero seconds is sent as a single click; any other row is sent as a drag.
			if (seconds > 0)
				g.Host.Drag(x1, y1, x2, y2, seconds);
			else
				g.Host.Click(x1, y1);
			g.Wait(1f);
			// A ball that was not thrown keeps its "Ball" tag, stays where it was, and leaves four
			// balls in the counter.
			Assert.Equal("Ball", ball.tag);
			Assert.Equal(origin, ball.transform.position);
			Assert.Equal("4", g.Text("BallsLeft"));
		}
	}

	// level_1_2: wood (hp 100, stages 60 and 30, hits under 4 ignored), stone (hp 300, fireproof, score x2)
	[Theory]
	[InlineData("WoodPyramide2", 3f, false, "Wood", 0)]
	[InlineData("WoodPyramide2", 50f, false, "WoodDamaged1", 0)]
	[InlineData("WoodPyramide2", 75f, false, "WoodDamaged1", 0)]
	[InlineData("WoodPyramide2", 100f, false, null, 100)]
	[InlineData("WoodPyramide2", 1f, true, null, 100)]		// fire destroys whatever its hp
	[InlineData("StoneCylinder4", 1f, true, "Stone", 0)]		// ...but not stone
	[InlineData("StoneCylinder4", 300f, false, null, 200)]
	public void AHitTakesHpPastTheThresholdAndAtZeroTheBlockBreaks(string block, float power, bool fire, string material, int score)
	{
		using (Game g = new Game())
		{
			int opened; bool updated;
			// Level 0,0 is recorded as complete first so that Play(0, 1) can load the second
			// level.
			Profile.UpdateLevelResult(0, 0, ProfileManScript.LevelStatus.Complete, 100, out opened, out updated);
			g.Play(0, 1);
			Hit(block, power, fire);
			g.Wait(0.1f);
			GameObject go = GameObject.Find(block);
			// A null material means the block is gone; otherwise the material's name shows which
			// damage stage it has reached.
			Assert.Equal(material, go != null ? go.renderer.material.name : null);
			Assert.Equal(score, Level.GetScore());
			// BlocksDestroyed grows by exactly one in the rows where the block breaks, which are
			// the ones that score.
			Assert.Equal(score > 0 ? 1 : 0, Profile.GetStats().BlocksDestroyed);
		}
	}

	/// <summary>
	/// Each row places WoodCube1 at x, y, z, either free to fall or held in place as kinematic, and
	/// gives the time after which it must be removed.
	/// </summary>
	[Theory]
	[InlineData(0f, -3f, 10f, false, 1f)]		// falls off into the catcher
	[InlineData(0f, -2f, 10f, true, 2.5f)]		// held under the table: rejected after two seconds
	[InlineData(0f, 9f, 10f, true, 2.5f)]		// held high above
	[InlineData(40f, 0.5f, 10f, true, 0.5f)]	// far off to the side
	public void ABlockOffTheTableIsKnockedOutAndScores(float x, float y, float z, bool held, float seconds)
	{
		using (Game g = new Game())
		{
			g.Play(0, 0);
			GameObject block = GameObject.Find("WoodCube1");
			block.rigidbody.isKinematic = held;
			block.transform.position = new Vector3(x, y, z);
			// The block is checked about 0.2 s before the expected time, and only in the rows of
			// over one second, then again 0.2 s after it, when it must be gone.
			g.Wait(seconds - 0.2f);
			if (seconds > 1f)
				Assert.True(block != null);
			g.Wait(0.4f);
			// The comparison with null is true once Unity has destroyed the object.
			Assert.True(block == null);
			Assert.Equal(100, Level.GetScore());
			Assert.Equal(1, Profile.GetStats().Cubes);
		}
	}

	/// <summary>
	/// Each row is a bonus prefab name, its message, the score expected after breaking the block,
	/// and the balls left.
	/// </summary>
	[Theory]
	[InlineData("ScoreBonus", "Score bonus!", 300, "4")]
	[InlineData("ScoreX2Bonus", "Score x2!", 300, "4")]	// 150 doubled
	[InlineData("ExtraBallBonus", "Extra ball!", 150, "5")]
	[InlineData("BigBall", "Big ball!", 150, "5")]
	public void ABonusBlockGivesItsGiftOnceAndShowsItsMessage(string gift, string message, int score, string balls)
	{
		using (Game g = new Game())
		{
			g.Play(0, 0);
			// Every gift except ScoreBonus starts from 150 points, so a doubling shows as 300 and
			// the others leave 150.
			if (gift != "ScoreBonus")
				Level.GiveScore(150, "test");
			// The prefab is read by reflection from the LevelParts static field named after the
			// gift.
			GameObject prefab = (GameObject)typeof(LevelParts).GetField(gift).GetValue(null);
			GameObject.Find("WoodCube1").GetComponent<BlockScript>().m_GiftBonusPrefab = prefab;
			Hit("WoodCube1", 1f);
			// The block is hit a second time to check that the gift is given only once.
			Hit("WoodCube1", 1f);
			g.Wait(0.5f);
			Assert.Null(GameObject.Find("WoodCube1"));
			Assert.Equal(message, g.Text("MsgText"));
			Assert.Equal(score, Level.GetScore());
			Assert.Equal(balls, g.Text("BallsLeft"));
			if (gift == "BigBall")
				Assert.Same(prefab, Level.m_NextBallsStack.Peek());
		}
	}

	[Fact]
	public void LightsOutDimsTheLightsForTwoThrowsWhileALightBlockKeepsStanding()
	{
		using (Game g = new Game())
		{
			g.Play(0, 0);
			GameObject.Find("WoodCube1").GetComponent<BlockScript>().m_GiftBonusPrefab = LevelParts.LightsOutBonus;
			BlockScript light = GameObject.Find("WoodCube2").GetComponent<BlockScript>();
			light.m_GiftBonusPrefab = LevelParts.LightBonus;
			// The LightBonus block is given the "LightBlock" tag so the test can see when the tag
			// changes.
			light.gameObject.tag = "LightBlock";
			Light sun = GameObject.Find("Sun").light;
			Color lit = sun.color;
			Hit("WoodCube1", 1f);
			Hit("WoodCube2", 1f);
			g.Wait(1.5f);
			Assert.Null(GameObject.Find("WoodCube1"));
			// The sun's red channel falls below half of its lit value while the lights are out.
			Assert.True(sun.color.r < 0.5f * lit.r);
			g.Throw(0);
			// After one throw the sun has its lit colour again, yet the light block keeps its tag
			// until the second throw, when it becomes "Block".
			Assert.Equal(lit, sun.color);
			Assert.Equal("LightBlock", light.gameObject.tag);
			g.Throw(0);
			Assert.Equal("Block", light.gameObject.tag);
		}
	}

	[Fact]
	public void AnExplosionBonusPushesTheBlocksAroundAndShakesTheCamera()
	{
		using (Game g = new Game())
		{
			g.Play(0, 0);
			GameObject.Find("WoodCube1").GetComponent<BlockScript>().m_GiftBonusPrefab = LevelParts.ExplosionBonus;
			Vector3 camera = Camera.main.transform.position;
			Rigidbody next = GameObject.Find("WoodCube2").rigidbody;
			Hit("WoodCube1", 1f);
			g.Wait(0.1f);
			Assert.Equal("Explosion!", g.Text("MsgText"));
			// A neighbouring block moving faster than 1 shows the push; the camera's shifted
			// position shows the shake.
			Assert.True(next.velocity.magnitude > 1f);
			Assert.NotEqual(camera, Camera.main.transform.position);
			g.Wait(1.5f);
			// After a further 1.5 s the camera must be back at its starting position.
			Assert.Equal(camera, Camera.main.transform.position);
		}
	}

	[Fact]
	public void ARandomBonusBecomesOneOfItsGifts()
	{
		using (Game g = new Game())
		{
			g.Play(0, 0);
			GameObject block = new GameObject("RandomBlock");
			// The object stays inactive while its components are added, so they are all in place
			// when it is activated.
			block.SetActive(false);
			block.AddComponent<BoxCollider>();
			block.AddComponent<Rigidbody>();
			BlockScript bs = block.AddComponent<BlockScript>();
			bs.m_GiftBonusPrefab = LevelParts.RandomBonus;
			block.SetActive(true);
			g.Wait(0.1f);
			// After one frame the block's gift is one of the random bonus's m_BonusPrefabs, and no
			// RandomBonusScript is left among its children.
			Assert.Contains(bs.m_GiftBonusPrefab, LevelParts.RandomBonus.GetComponent<RandomBonusScript>().m_BonusPrefabs);
			Assert.Empty(block.GetComponentsInChildren<RandomBonusScript>());
		}
	}

	// the trophy level's balls, in order: big, heavy, bomb, clay, triple fire, double, triple, glass, acid
	[Fact]
	public void SpecialBallsSplitBurstAndExplodeAsTheirKindDoes()
	{
		using (Game g = new Game())
		{
			// Collecting both forest trophies opens theme 0's trophy level, which supplies the
			// special balls in the order given below.
			Profile.SetTrophy(0, BackObjectsListScript.Types.Forest_Bee, true);
			Profile.SetTrophy(0, BackObjectsListScript.Types.Forest_Butterfly, true);
			GameManScript.Instance.EnterTrophyLevel(0);
			g.WaitFor("Hud");
			g.Wait(1f);
			string[] names = { "BigBall", "HeavyBall", "Bomb", "ClayBall", "TripleFireBall", "DoubleBall", "TripleBall", "GlassBall", "AcidBall" };
			int[] after = new int[names.Length];
			bool exploded = false;
			for (int i = 0; i < names.Length; i++)
			{
				Assert.Equal(names[i], Host.ShownName(Level.BallObject));
				float radius = Level.BallObject.GetComponent<SphereCollider>().radius;
				// Thrown balls and the balls counted as blocks are counted together, so splitting
				// into parts shows up as a rise in that total.
				int before = g.Count("BallAsBlock") + g.Count("Ball");
				// The end of the drag moves 20 pixels to the right for each ball, so the balls do
				// not all travel along the same line.
				g.Host.Drag(160, 150, 90 + 20 * i, 300, 0.2f);
				// Sixty frames are run one at a time, and the largest rise in balls seen over them
				// is kept, because the parts may vanish before the loop ends.
				for (int f = 0; f < 60; f++)
				{
					Engine.Frame();
					exploded |= GameObject.Find("Explosion(Clone)") != null;
					after[i] = System.Math.Max(after[i], g.Count("BallAsBlock") + g.Count("Ball") - before);
				}
				if (i == 0)
					Assert.True(radius > 0.4f);
				if (i == 2)
					Assert.True(exploded);
				if (i == 3)
					Assert.True(Object.FindObjectsOfType(typeof(BallClayPartScript)).Length == 4);
				g.Wait(1.5f);
			}
			Assert.Equal(2, after[4]);	// the ball goes, its 3, 2 or 3 parts fly on
			Assert.Equal(1, after[5]);
			Assert.Equal(2, after[6]);
		}
	}

	/// <summary>
	/// Each row is a ball type and the statistic field it should raise; the bomb raises none apart
	/// from BallThrown.
	/// </summary>
	[Theory]
	[InlineData(BT.eBonus_NotBonus, "SimpleBalls")]
	[InlineData(BT.eBonus_BigBall, "BigBalls")]
	[InlineData(BT.eBonus_HeavyBall, "HeavyBalls")]
	[InlineData(BT.eBonus_DoubleSimpleBall, "DoubleBalls")]
	[InlineData(BT.eBonus_TripleSimpleBall, "TrippleBalls")]
	[InlineData(BT.eBonus_GlassBall, "GlassBalls")]
	[InlineData(BT.eBonus_ClayBall, "ClayBalls")]
	[InlineData(BT.eBonus_AcidBall, "AcidBalls")]
	[InlineData(BT.eBonus_TrippleFireBall, "TrippleFireBalls")]
	[InlineData(BT.eBonus_Bomb, null)]
	public void EachThrowIsCountedByItsBallType(BT type, string stat)
	{
		using (Game g = new Game())
		{
			g.Play(0, 0);
			ProfileManScript.Stats stats = Profile.GetStats();
			// Every int field of Stats is read by reflection both before and after the throw, so
			// any field that grows by mistake is also caught.
			var fields = typeof(ProfileManScript.Stats).GetFields();
			Dictionary<string, int> before = new Dictionary<string, int>();
			foreach (var f in fields)
				if (f.FieldType == typeof(int)) before[f.Name] = (int)f.GetValue(stats);
			// The ball's type is overwritten just before the throw, so a single level can test
			// every type.
			Level.BallObject.GetComponent<BallScript>().m_Type = type;
			g.Throw(0, 0.1f);
			foreach (var f in fields)
			{
				if (f.FieldType != typeof(int)) continue;
				int grown = (int)f.GetValue(stats) - before[f.Name];
				// BallThrown and the row's field must each grow by exactly one and every other
				// field by zero; on failure the field's name and its growth are shown.
				Assert.True(grown == (f.Name == stat || f.Name == "BallThrown" ? 1 : 0), f.Name + " +" + grown);
			}
		}
	}
}
