// Rules of EventManScript (throw framing, messages, statistics) and AchieveManScript (once-only achievements per profile).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using BE = BlockScript.eBlockEvent;
using BS = BlockScript.eBlockShape;
using BT = BaseBonusScript.eBonusType;
using EA = AchieveManScript.EAchieve;

/// <summary>
/// The class shares the "Engine" collection with other test classes, so xUnit never runs them in
/// parallel. Each test calls Setup first, because Engine and PlayerPrefs are static and still hold
/// what the previous test left.
/// </summary>
[Collection("Engine")]
public class EventAchieveTests
{
	/// <summary>
	/// These flags reach the private instance fields of MsgStackScript and LevelScript, which are
	/// read or set below through reflection.
	/// </summary>
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

	ProfileManScript m_Prof;
	EventManScript m_Events;
	AchieveManScript m_Ach;
	LevelScript m_Level;
	MsgStackScript m_Msgs;
	AchStackScript m_Achs;

	/// <summary>
	/// Each component gets a fresh GameObject named after its type. A null tag leaves the object's
	/// default tag.
	/// </summary>
	static T Make<T>(string tag) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		if (tag != null) go.tag = tag;
		return (T)go.AddComponent(typeof(T));
	}

	// the managers (one theme of two levels) and, when inLevel, a level with its message stacks
	void Setup(bool inLevel)
	{
		Engine.Reset();
		// Every test in this class reuses one fixed prefs file in the temp folder and empties it.
		// Keys such as Profile0_Stats_BallBadShots then hold only what the current test wrote.
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "event-achieve-tests.prefs");
		PlayerPrefs.DeleteAll();
		GameManScript gm = Make<GameManScript>("GameMan");
		// One theme with two levels and no star price. TriggersEarnWhatTheirNamesSay relies on
		// there being exactly two levels: three stars on both of them earns ThemeStars3.
		gm.m_Themes = new[] { new GameManScript.ThemeInfo { m_Levels = new[] { "l1", "l2" }, m_StarsToOpen = 0, m_Musics = new string[0] } };
		gm.m_TrophyLevels = new GameManScript.TrophyItemInfo[0];
		m_Prof = Make<ProfileManScript>("ProfileMan");
		Make<AnalyticsManScript>("AnalyticsMan");
		m_Events = Make<EventManScript>("EventMan");
		m_Ach = Make<AchieveManScript>("AchieveMan");
		if (inLevel)
		{
			Make<Camera>("MainCamera");
			m_Msgs = Make<MsgStackScript>(null);
			m_Msgs.enabled = false; // keeps the messages in its queues
			m_Achs = Make<AchStackScript>(null);
			// There is one inactive prefab per EAchieve value, indexed by the value's int. Each is
			// named "Ach_" plus the enum name, so a test can tell which achievement popped up from
			// the name prefix of the stack's child.
			m_Achs.MsgPrefabs = new GameObject[Enum.GetValues(typeof(EA)).Length];
			for (int i = 0; i < m_Achs.MsgPrefabs.Length; i++)
			{
				GameObject p = new GameObject("Ach_" + (EA)i);
				p.SetActive(false);
				Engine.MarkPrefab(p);
				m_Achs.MsgPrefabs[i] = p;
			}
			m_Level = Make<LevelScript>("GameLogic");
			// The private stack fields of the level are set directly, so the level sends its
			// messages to m_Msgs and its achievement popups under m_Achs.
			typeof(LevelScript).GetField("m_MsgStackScript", Private).SetValue(m_Level, m_Msgs);
			typeof(LevelScript).GetField("m_AchStackScript", Private).SetValue(m_Level, m_Achs);
		}
		Engine.Frame();
	}

	// the messages waiting in the stack, as "type:count"
	List<string> Msgs()
	{
		List<string> list = new List<string>();
		// Reads both private queues, "items" first and then "visualQueue". Because the stack is
		// disabled, nothing leaves them. Each entry becomes its msg without the "eBonus_" prefix
		// plus its count, for example "BlocksInRow:3".
		foreach (string field in new[] { "items", "visualQueue" })
			foreach (object item in (ArrayList)typeof(MsgStackScript).GetField(field, Private).GetValue(m_Msgs))
				list.Add(item.GetType().GetField("msg").GetValue(item).ToString().Replace("eBonus_", "") + ":" + item.GetType().GetField("count").GetValue(item));
		return list;
	}

	static GameObject[] Blocks(int n)
	{
		GameObject[] blocks = new GameObject[n];
		for (int i = 0; i < n; i++)
		{
			blocks[i] = new GameObject("Block" + i);
			blocks[i].tag = "Block";
		}
		return blocks;
	}

	void KnockOut(GameObject block, BS shape)
	{
		// The block is destroyed before eBE_OutBlock is reported, so the scene's count of "Block"
		// objects drops together with the event.
		UnityEngine.Object.Destroy(block);
		m_Events.OnBlockEvent(BE.eBE_OutBlock, shape, BT.eBonus_NotBonus);
	}

	static string Output(Action a)
	{
		// Output swaps Console.Out for a StringWriter and restores it in finally, even when the
		// action throws. Achievements are checked by the "AchieveID:" lines printed here.
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try { a(); } finally { Console.SetOut(old); }
		return w.ToString();
	}

	/// <summary>
	/// This is the number of pieces minus one. For example, "a x b x" split on "x" gives three
	/// pieces, so the count is 2.
	/// </summary>
	static int Count(string text, string part) { return text.Split(part).Length - 1; }

	[Fact]
	public void ThrowStaysOpenUntilTheNextThrowAndBadShotsAreCounted()
	{
		Setup(true);
		Blocks(5);
		ProfileManScript.Stats stats = m_Prof.GetStats();
		m_Events.OnLevelStart(0, false, false, 5, 4);
		m_Events.OnBallNew(BT.eBonus_NotBonus);
		m_Events.OnBlockEvent(BE.eBE_OutBlock, BS.eBS_Cube, BT.eBonus_NotBonus); // before any throw: counted, framed in no throw
		m_Events.OnBallThrown(BT.eBonus_NotBonus);
		m_Events.OnBlockEvent(BE.eBE_TouchSimpleBlock, BS.eBS_Cube, BT.eBonus_NotBonus);
		m_Events.OnBallNew(BT.eBonus_NotBonus);
		m_Events.OnBlockEvent(BE.eBE_DestroySimpleBlock, BS.eBS_Sphere, BT.eBonus_NotBonus); // falls after the next ball appeared
		m_Events.OnBallThrown(BT.eBonus_NotBonus);
		m_Events.OnBallNew(BT.eBonus_NotBonus);
		// The second throw is still open. It is only judged when the next throw starts, and
		// because it knocked nothing out it becomes the first bad shot.
		Assert.Equal(0, stats.BallBadShots);
		m_Events.OnBallThrown(BT.eBonus_NotBonus);
		Assert.Equal(1, stats.BallBadShots);
		m_Events.OnLevelEnd(false, 0);
		// The repeated OnLevelEnd adds nothing. The counts below are those of a single end: one
		// failed level, and the third throw closed as the second bad shot.
		m_Events.OnLevelEnd(false, 0);

		Assert.Equal(2, stats.BallBadShots);
		// The cube knocked out before any throw and the sphere both count as destroyed. The touch
		// does not count.
		Assert.Equal(2, stats.BlocksDestroyed);
		Assert.Equal(1, stats.Cubes);
		Assert.Equal(1, stats.Spheres);
		int accuracy, balls;
		m_Prof.GetOverallAccuracyInPercent(out accuracy, out balls);
		Assert.Equal(3, balls);
		// Three throws, of which only the first is good, because it is credited with the sphere
		// that fell after the next ball appeared. One of three gives 33 percent.
		Assert.Equal(33, accuracy);
		Assert.Equal(1, m_Prof.GetNumFailedLevels());
		Assert.Equal(0, m_Prof.GetNumCompletedLevels());
		Assert.Equal(2, PlayerPrefs.GetInt("Profile0_Stats_BallBadShots", 0));
	}

	[Fact]
	public void CombosGrowFromThreeInOneThrow()
	{
		Setup(true);
		Blocks(9);
		m_Events.OnLevelStart(0, false, false, 9, 4);
		m_Events.OnBallThrown(BT.eBonus_NotBonus);
		m_Events.OnBlockEvent(BE.eBE_OutBlock, BS.eBS_Cube, BT.eBonus_NotBonus);
		m_Events.OnBlockEvent(BE.eBE_OutBlock, BS.eBS_Box, BT.eBonus_NotBonus);
		Assert.Empty(Msgs());
		// The third knock-out in one throw starts the combo message. DestroySimpleBlock counts
		// just like OutBlock.
		m_Events.OnBlockEvent(BE.eBE_OutBlock, BS.eBS_Cube, BT.eBonus_NotBonus);
		Assert.Equal(new[] { "BlocksInRow:3" }, Msgs());
		m_Events.OnBlockEvent(BE.eBE_DestroySimpleBlock, BS.eBS_Cube, BT.eBonus_NotBonus);
		// The row message keeps one entry and raises its count to 4. Three cubes give
		// BlocksOneShape:3 even with the box between them, so the shapes need not follow one
		// another.
		Assert.Equal(new[] { "BlocksInRow:4", "BlocksOneShape:3" }, Msgs());

		// the next throw counts from zero again
		m_Events.OnBallThrown(BT.eBonus_NotBonus);
		m_Events.OnBlockEvent(BE.eBE_OutBlock, BS.eBS_Cube, BT.eBonus_NotBonus);
		m_Events.OnBlockEvent(BE.eBE_OutBlock, BS.eBS_Cube, BT.eBonus_NotBonus);
		// Two knock-outs in the new throw stay below three, so the list is unchanged.
		Assert.Equal(new[] { "BlocksInRow:4", "BlocksOneShape:3" }, Msgs());
	}

	[Fact]
	public void FirstThrowClearingTheTableIsAStrike()
	{
		Setup(true);
		GameObject[] blocks = Blocks(2);
		m_Events.OnLevelStart(0, false, false, 2, 4);
		m_Events.OnBallThrown(BT.eBonus_NotBonus);
		KnockOut(blocks[0], BS.eBS_Cube);
		// Engine.Run gives the events' own check time to look at the table. One block still
		// stands, so there is no message yet.
		Engine.Run(0.1f);
		Assert.Empty(Msgs());
		KnockOut(blocks[1], BS.eBS_Cube);
		Engine.Run(0.1f);
		// The first throw left no "Block" object, which makes it a Strike. The level's own stats
		// count it too.
		Assert.Equal(new[] { "Strike:1" }, Msgs());
		Assert.Equal(1, m_Level.Stats.StrikeCount);
		m_Events.OnLevelEnd(true, 3);
		// Ending the level adds no second message.
		Assert.Single(Msgs());
		Assert.Equal(1, m_Prof.GetNumCompletedLevels());
	}

	[Fact]
	public void LaterThrowKnockingOutEveryBlockLeftIsLucky()
	{
		Setup(true);
		GameObject[] blocks = Blocks(3);
		m_Events.OnLevelStart(0, false, false, 3, 4);
		m_Events.OnBallThrown(BT.eBonus_NotBonus);
		KnockOut(blocks[0], BS.eBS_Cube);
		m_Events.OnBallThrown(BT.eBonus_NotBonus);
		KnockOut(blocks[1], BS.eBS_Cube);
		KnockOut(blocks[2], BS.eBS_Cube);
		Engine.Frame(); // the blocks are gone; the level ends before the events' own check
		m_Events.OnLevelEnd(true, 2);
		// The open second throw cleared everything left, and it was not the first throw.
		// OnLevelEnd reports it as Lucky rather than Strike.
		Assert.Equal(new[] { "Lucky:1" }, Msgs());
	}

	[Fact]
	public void TutorialThrowsAreNotCountedAndItsEndStartsTheCountsAgain()
	{
		Setup(true);
		Blocks(4);
		m_Events.OnLevelStart(0, false, false, 4, 4);
		m_Level.m_TutorialState = true;
		m_Events.OnBallThrown(BT.eBonus_NotBonus);
		m_Events.OnBlockEvent(BE.eBE_OutBlock, BS.eBS_Cube, BT.eBonus_NotBonus);
		m_Level.m_TutorialState = false;
		m_Events.OnTutorialEnd();
		// The knock-out thrown during the tutorial is not counted.
		Assert.Equal(0, m_Prof.GetStats().BlocksDestroyed);
		m_Events.OnBallThrown(BT.eBonus_NotBonus);
		m_Events.OnLevelEnd(false, 0);
		// Only the throw after OnTutorialEnd counts. The level ends with it open and empty, so
		// there is one bad shot, not two.
		Assert.Equal(1, m_Prof.GetStats().BallBadShots);
	}

	[Fact]
	public void HitObjectShowsItsMessage()
	{
		Setup(true);
		m_Events.OnHitBackObject(BackObjectsListScript.Types.Forest_Bee, true);
		Assert.Equal(new[] { "BackObjectHit:1" }, Msgs());
	}

	[Fact]
	public void PrevCompletedStarsAreTheLevelsStarsBeforeThePlay()
	{
		Setup(false);
		Assert.Equal(-1, m_Events.PrevCompletedStars);
		m_Events.OnLevelStart(0, true, false, 1, 1);
		// PrevCompletedStars is read from the profile at OnLevelStart. A result written afterwards
		// only shows at the next start.
		Assert.Equal(-1, m_Events.PrevCompletedStars);
		int opened; bool updated;
		m_Prof.UpdateLevelResult(0, 0, ProfileManScript.LevelStatus.CompleteStar2, 500, out opened, out updated);
		Assert.Equal(-1, m_Events.PrevCompletedStars);
		m_Events.OnLevelStart(0, false, true, 1, 1);
		Assert.Equal(2, m_Events.PrevCompletedStars);
	}

	[Fact]
	public void AchievementIsEarnedOncePerProfileAndPopsUpInALevel()
	{
		Setup(true);
		string output = Output(() => { m_Ach.OnBackWallHit(); m_Ach.OnBackWallHit(); });
		// Two hits print the achievement once and add one popup under the achievement stack.
		Assert.Equal(1, Count(output, "AchieveID: BackWall"));
		Assert.Equal(1, m_Achs.transform.childCount);
		Assert.StartsWith("Ach_BackWall", m_Achs.transform.GetChild(0).gameObject.name);
		Assert.Equal(1, PlayerPrefs.GetInt("Profile0_Achieve_BackWall", 0));

		// kept in the prefs: read again after a reload, cleared for a new profile of the same key
		m_Ach.ReloadAchieves();
		Assert.Equal("", Output(() => m_Ach.OnBackWallHit()));
		AchieveManScript.ResetForProfile("Profile0");
		// The default of 1 makes this pass only if the key was written as 0, not removed.
		Assert.Equal(0, PlayerPrefs.GetInt("Profile0_Achieve_BackWall", 1));
		Assert.Equal(1, Count(Output(() => m_Ach.OnBackWallHit()), "AchieveID: BackWall"));
	}

	[Fact]
	public void TriggersEarnWhatTheirNamesSay()
	{
		Setup(false);
		string output = Output(() =>
		{
			m_Ach.SetAchive(EA.Social);
			m_Ach.SetAchive(EA.Credits);
			m_Ach.OnEscapeFromLevel();
			m_Ach.OnHitBackObject();
			m_Ach.OnUpdateScoreRecord();
			// One second short of m_TimePlayedToAchieve earns nothing. The two level-end triggers
			// also find no trophies or stars yet.
			m_Ach.OnTimePlayedChanged(m_Ach.m_TimePlayedToAchieve - 1);
			m_Ach.OnHitBackObjectLevelEnd();
			m_Ach.OnPostLevelEnd();
			// A value outside the enum prints no AchieveID line, which keeps the total at five.
			m_Ach.SetAchive((EA)99);
			m_Ach.PostAchievesToGooglePlay(); // never signed in here
		});
		Assert.Equal(5, Count(output, "AchieveID:"));
		foreach (string id in new[] { "Social", "Credits", "EscapeFromLevel", "FirstObject", "ScoreRecord" })
			Assert.Contains("AchieveID: " + id, output);
		// With no level loaded, the reports carry Level: 0.
		Assert.Contains("Level: 0", output);

		int opened; bool updated;
		// Every trophy type plus three stars on level 0 now meet the thresholds that failed
		// before. The three IDs print in the order of the calls.
		for (int i = 0; i < (int)BackObjectsListScript.Types.Types_Max; i++)
			m_Prof.SetTrophy(0, (BackObjectsListScript.Types)i, true);
		m_Prof.UpdateLevelResult(0, 0, ProfileManScript.LevelStatus.CompleteStar3, 900, out opened, out updated);
		output = Output(() =>
		{
			m_Ach.OnTimePlayedChanged(m_Ach.m_TimePlayedToAchieve);
			m_Ach.OnHitBackObjectLevelEnd();
			m_Ach.OnPostLevelEnd();
		});
		Assert.Equal("TimePlayed AllObjects LevelStars3", string.Join(" ", Ids(output)));

		// The theme's second level at three stars completes the theme. LevelStars3 is not printed
		// again because it is kept once per profile.
		m_Prof.UpdateLevelResult(0, 1, ProfileManScript.LevelStatus.CompleteStar3, 900, out opened, out updated);
		Assert.Equal("ThemeStars3", string.Join(" ", Ids(Output(() => m_Ach.OnPostLevelEnd()))));
	}

	static List<string> Ids(string output)
	{
		List<string> ids = new List<string>();
		foreach (string line in output.Split('\n'))
			if (line.StartsWith("AchieveID: ")) ids.Add(line.Substring(11).Trim());
		return ids;
	}
}
