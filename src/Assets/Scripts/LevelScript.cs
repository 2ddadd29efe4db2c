/*
 * Runs one level of a ball-throwing game as a per-frame state machine. OnHudCreated scales the
 * HUD, builds the queue of balls and calls BeginGame. Update then moves through preparing a ball,
 * waiting for the player's drag and flying, and ends in either game over or an end sequence that
 * turns leftover balls into points. Drag input is sampled into a fixed buffer and turned into a
 * world-space speed on a plane through the ball locator, aimed at a matching point on a farther
 * plane. The prefab queue m_NextBallsStack and the counter m_iNumBalls are shared by PlayerTurn,
 * GiveBonus, GiveExtraBall and the throw code, and are mirrored on the HUD through
 * BallsStackScript.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelScript : MonoBehaviour
{
	// ------------------ STATIC --------------------
	public static float 		s_RejectBlocksMinY	= -1.0f;
	public static float 		s_RejectBlocksMaxY	= 8.0f;
	public static float 		s_RejectBlocksTime	= 2.0f;
	
	// -------------------- PUBLIC --------------------
	
	// ball control params
	public GameObject 			m_BallLocatorObject;
	public GameObject 			m_BallFarPlaneObject;

	//used for ratio 2:3
	public BallControlParams	m_BallControls_2_3;
	/// <summary>
	/// One parameter set per screen aspect. AutoScaleHud picks one by Screen.width / Screen.height
	/// and converts its rects from screen fractions to pixels in place.
	/// </summary>
	public BallControlParams	m_BallControls_3_4;
	public BallControlParams	m_BallControls_9_16;
	

	/// <summary>
	/// Seconds after a throw before PlayerTurn brings the next ball while balls remain.
	/// m_BallFlyingTimeLast is the wait after the last ball before the level is lost.
	/// </summary>
	public float 				m_BallFlyingTime 		= 2.0f;
	public float 				m_BallFlyingTimeLast 	= 4.0f;
	/// <summary>
	/// m_BallAvgTicks is the capacity of the drag sample buffer allocated in OnHudCreated.
	/// m_BallAvgTime is the window of newest samples used for the release speed.
	/// </summary>
	public int					m_BallAvgTicks 			= 300;
	public float 				m_BallAvgTime 			= 0.2f;
	/// <summary>
	/// When true, a drag started on the ball snaps the ball centre to the cursor instead of keeping
	/// the grab offset.
	/// </summary>
	public bool					m_BallCenterDrag		= false;
	
	// level structure params
	public GameObject 			m_DefaultBallPrefab;
	
	// score params
	public int					m_ScoresPerBall 		= 200;
	/// <summary>
	/// Length of the ball-to-score sequence, split evenly over the remaining balls, and the wait
	/// after it before LevelComplete.
	/// </summary>
	public float				m_BallsToScoreTime 		= 1.5f;
	public float				m_AfterEndWaitTime 		= 0.5f;
	// cheatprevention params
	public bool					m_bBallsFireProof 		= true;
	
	// debug options
	// if true, ball velocity and position will write in console
	public bool					m_bDebugBallSpeed 		= false;
	// if true, print changes in scores
	public bool					m_bDebugScores 			= false;
	
	// ball speed params
	public float 				m_MaxBallSpeed			= 150.0f;
	
	// next ball generate method (list setted in LevelParamsScript)
	[HideInInspector]
	public Stack 				m_NextBallsStack 		= null;
	
	// current ball prefab (used for detect ball type on place where it deletes)
	[HideInInspector]
	public GameObject 			m_CurrentBallPrefab 	= null;

	// sounds
	public AudioClip			m_NewBallSound;
	public AudioClip 			m_NewBonusBallSound;
	public AudioClip			m_BonusBallSound;
	public AudioClip 			m_BonusOtherSound;
	public AudioClip 			m_BlockDestroySound;
	public AudioClip[] 			m_BlockHitBlockSounds;
	public AudioClip			m_DropBallSound;
	public AudioClip 			m_TapStartSound;
	public AudioClip			m_YouWinSound;
	public AudioClip			m_BallToScoreSound;

	// prefabs like GameMan lives always
	public GameObject 			m_GameManPrefab;

	// effects
	public GameObject			m_DestroyEffectsPrefab;

	// tutorial
	private TutorialClipManScript m_TutorialClipManScript;
	public bool 				m_TutorialState 		= false;
	
	// balls positioning
	public int					m_BlockHitBlockChannels = 2;
	public int					m_BallHitChannels		= 3;

	// ball input options
	public bool					m_BallInputDeveloperMode= false;

	/// <summary>
	/// Speed range for the developer throw. The nine key codes checked in Update pick evenly spaced
	/// speeds in it, and BeginGame resets the speed to the minimum.
	/// </summary>
	public float 				m_BallDeveloperMinSpeed	= 10.0f;
	public float 				m_BallDeveloperMaxSpeed	= 100.0f;
	public bool 				m_BallDeveloperMode		= false;
	
	// other developer options
	public bool 				m_AchDebugMode 			= false;
	public Rect 				m_DebugAchInput;
	public Rect 				m_DebugAchInputBtn;
	public PackedSprite 		AvatarPlate;
	
	// ------------------ PRIVATE -------------------
	
	// balls params
	private int 				m_iNumBalls;

	// common state
	private eState 				m_eState;
	
	// control params
	private bool 				m_bDragStarted 			= false;
	/// <summary>
	/// Screen point the drag is measured from. It equals m_v2BallOnScreenPosition unless the drag
	/// began on the ball, so their difference is the grab offset.
	/// </summary>
	private Vector2 			m_v2StartDragPosition;
	private Vector2 			m_v2BallOnScreenPosition;
	
	// ball params
	private Vector3 			m_v3BallOriginPosition;
	/// <summary>
	/// Both planes face the camera. m_planeBall passes through the locator and carries the dragged
	/// ball; m_planeBallFar lies m_BallFarPlaneDistance further along the view and holds the aim
	/// point.
	/// </summary>
	private Plane 				m_planeBall;
	private Plane 				m_planeBallFar;
	private Vector3 			m_v3BallSpeed;
	/// <summary>
	/// Time.time of the last throw, compared against both flying times.
	/// </summary>
	private float 				m_fBallFlyingStartTime 	= 0;
	
	// ball to score params
	private float 				m_fBallToScoreTimer 	= 0;
	/// <summary>
	/// Seconds per ball in the ball-to-score sequence: m_BallsToScoreTime divided by the balls
	/// left.
	/// </summary>
	private float 				m_fOneBallToScoreTime;
	
	// wait before exit
	private float 				m_fWaitTimer 			= 0;
	
	// transforming balls to score
	private int 				m_iBallToScoreCounter 	= 0;
	
	// ball objects
	private GameObject 			m_BallObject 			= null;
	
	// performance
	private int 				m_iCounter 				= 0;
	/// <summary>
	/// Frame intervals, counted by m_iCounter, for level-complete checks and HUD refresh.
	/// </summary>
	private int 				m_iCheckLevelCompleteFreq = 20;
	private int 				m_iUpdateHudFreq 		= 10;
		
	// score encapsulation
	private GameManScript 		m_GameMan;
	private int 				m_iScore				= 0;
	
	// light block
	private bool 				m_bInLightState			= false;

	private float		 		m_fDeveloperBallSpeed 	= 0;
	
	// level statistics
	private float 				levelDurationInSec 		= 0;	
	
	// input
	private struct MovePoint
	{
		public Vector3 	MousePosition;
		public float 	Time;
	}
	/// <summary>
	/// Drag samples ordered oldest first. m_iAvgTicksNum counts the valid entries, up to
	/// m_BallAvgTicks.
	/// </summary>
	private MovePoint[] 		m_SpeedPoints;
	private int 				m_iAvgTicksNum 			= 0;
	
	// meassage and counter information
	private MessagesScript 		m_MessagesScript;
	private BallsStackScript 	m_BallStackScript;
	private MsgStackScript 		m_MsgStackScript;
	private AchStackScript 		m_AchStackScript;
	private AchieveManScript	m_AchManScript;
	
	// hud
	private HudScript 			m_HudScript;
	
	// background shift
	private Vector3 			m_CameraOriginPos;
	
	// scene setting controler
	public static int 			s_iScoreOnLevelStart;
	
	// restart
	private static bool 		s_bRestarting			= false;
	/// <summary>
	/// Reported to OnLevelStart and then cleared. s_bRestarting, set by Restart, stops Update until
	/// the next OnHudCreated clears it.
	/// </summary>
	public static bool 			s_bNewGame				= false;
	
	// static
	static private LevelScript 	m_Instance;
	
	// temporary vector for avoiding lots of memory allocation
	private Vector3 m_TmpVector = new Vector3();
	
	[System.Serializable]
	public class BallControlParams
	{
		public Rect		m_BallStartRect;
		public Rect		m_BallInputRect;
		public Rect		m_BallFarRect;
		public float	m_BallFarPlaneDistance;
		public float	m_BallCoefN;
	}
	
	/// <summary>
	/// Selected by AutoScaleHud and holding pixel rects after it runs, so input handling and debug
	/// drawing depend on it having run.
	/// </summary>
	private BallControlParams m_BallControlsCurrent;
	
	// for debugging
	private string 		aspectName = string.Empty;
	
	private ProfileManScript.Stats m_Stats;

	private enum eLightBonusState
	{
		eLightOn,
		eLightOff1,
		eLightOff2,
	}
	
	/// <summary>
	/// Cycles On, then Off1 (set by OnLightOff), then Off2, then back to On; OnBallThrown advances
	/// it on each throw.
	/// </summary>
	private eLightBonusState 	m_eLightBonusState;

	// ball control
	private void AutoScaleHud() 
	{
		// Scales each GUIText offset and GUITexture inset by width/320 and height/480. For
		// example, a 10-pixel offset on a 640-wide screen becomes 20 pixels.
		float xScale = (float)320 / Screen.width;
		float yScale = (float)480 / Screen.height;
		
		Vector2 offset = new Vector2();
		GUIText[] guiTexts = FindObjectsOfType(typeof(GUIText)) as GUIText[];
		foreach (GUIText item in guiTexts) {
			offset = item.pixelOffset;
			offset.x /= xScale; offset.y /= yScale;
			item.pixelOffset = offset;
		}
		
		GUITexture[] guiTextures = FindObjectsOfType(typeof(GUITexture)) as GUITexture[];
		
		Rect rect = new Rect();
		foreach (GUITexture item in guiTextures) {
			rect = item.pixelInset;
			rect.x /= xScale; rect.y /= yScale;
			rect.width /= xScale; rect.height /= yScale;
			item.pixelInset = rect;
		}
		
		// detect ball aspect ratio
		float ratio = (float) Screen.width/ Screen.height;
		float epsilon = 0.05f;
		
		if ( Mathf.Abs(ratio - (float)2/3) < epsilon ) {
			m_BallControlsCurrent = m_BallControls_2_3;
			aspectName = "2:3";
		} else if ( Mathf.Abs(ratio - (float)3/4) < epsilon ) {
			m_BallControlsCurrent = m_BallControls_3_4;
			aspectName = "3:4";
		} else { // 9:16
			m_BallControlsCurrent = m_BallControls_9_16;
			aspectName = "9:16";
		}
		
		// recalculate ball controls
		rect = m_BallControlsCurrent.m_BallStartRect;
		rect.x 		*= Screen.width;
		rect.y 		*= Screen.height;
		rect.width 	*= Screen.width;
		rect.height *= Screen.height;
		m_BallControlsCurrent.m_BallStartRect = rect;
		
		rect = m_BallControlsCurrent.m_BallInputRect;
		rect.x 		*= Screen.width;
		rect.y 		*= Screen.height;
		rect.width 	*= Screen.width;
		rect.height *= Screen.height;
		m_BallControlsCurrent.m_BallInputRect = rect;

		rect = m_BallControlsCurrent.m_BallFarRect;
		rect.x 		*= Screen.width;
		rect.y 		*= Screen.height;
		rect.width 	*= Screen.width;
		rect.height *= Screen.height;
		m_BallControlsCurrent.m_BallFarRect = rect;
		
		// send HudScaled message
		GameObject[] gameObjectsInScene = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		foreach (GameObject item in gameObjectsInScene) {
			item.SendMessage("OnHudScaleApplyed", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public ProfileManScript.Stats Stats
	{
		get { return m_Stats; }
	}
	
	public bool LevelHasBackObject { get; set; }
	public GameObject BackObjectHitIconPrefab { get; set; }
	public BackObjectsListScript.Types BackObjectHitType { get; set; }
	
	private Dictionary<string, List<GameObject>> soundChannels = new Dictionary<string, List<GameObject>>();
	private GameObject soundChannelsRoot;
	
	public void RegisterChanneledSound(string id, int maxChannels)
	{
		// Creates maxChannels child objects under soundChannelsRoot, each with its own
		// AudioSource. soundChannelsRoot must already exist (Start creates it), and the id must be
		// new, since Dictionary.Add throws on a duplicate key.
		List<GameObject> list = new List<GameObject>();
		for (int i = 0; i < maxChannels; i++) {
			GameObject go = new GameObject(id + i.ToString());
			go.transform.parent = soundChannelsRoot.transform;
			go.AddComponent(typeof(AudioSource));
			list.Add(go);
		}
		soundChannels.Add(id, list);
	}
	
	/// <summary>
	/// Plays the clip on the first idle channel of id at pos and returns true. If the id is unknown
	/// or every channel is busy, the sound is dropped and false is returned, which caps how many
	/// play at once.
	/// </summary>
	public bool PlayChanneledSound(string id, AudioClip clip, Vector3 pos)
	{
		List<GameObject> list;
		if (soundChannels.TryGetValue(id, out list)) {
			foreach (var item in list) {
				if (!item.audio.isPlaying) {
					item.audio.clip = clip;
					item.audio.volume = SoundManScript.GetInstance().SfxVolume;
					item.transform.position = pos;
					item.audio.Play();
					return true;
				}
			}
		}
		return false;
	}

	// preparing
	public void BeginGame()
	{
		// Resets the developer speed, then PlayerTurn spawns the first ball. The state stays
		// BallPreparing until BallReady is called.
		m_fDeveloperBallSpeed = m_BallDeveloperMinSpeed;
		m_eState = eState.eState_BallPreparing;
		PlayerTurn();
	}
	
	/// <summary>
	/// Starts the level once the HUD exists. AutoScaleHud must run before the planes are built,
	/// because it picks the control set whose far-plane distance they use. RecreateBallsStack must
	/// run before OnLevelStart so the ball count is known.
	/// </summary>
	public void OnHudCreated()
	{
		// level state
		m_eState = eState.eState_Inactive;
		
		// resume, cuz not resuming in tutorial
		GameManScript.Instance.Paused = false;

		// fix of ipad hud coordinates
		AutoScaleHud();

		// time measuring
		m_SpeedPoints = new MovePoint[ m_BallAvgTicks ];
		m_iAvgTicksNum = 0;

		// light indicator init
		m_eLightBonusState = eLightBonusState.eLightOn;

		// correct last played level remember
		int currentLevel = GameManScript.Instance.CurrentLevel;
		// Trophy levels are not stored as the last played level.
		if ( !GameManScript.Instance.InTrophyLevel() ) {
			ProfileManScript.GetInstance().SetLastLevel( GameManScript.Instance.CurrentTheme, currentLevel );
			ProfileManScript.GetInstance().LastTheme = GameManScript.Instance.CurrentTheme;
		}


		//
		// init new game
		//

		RecreateBallsStack();

		// post start event
		EventManScript.GetInstance().OnLevelStart( currentLevel, s_bNewGame, s_bRestarting, CalculateNumberOfBlocks(), m_iNumBalls );
		// Cleared here so only the first level start of a new game reports it.
		s_bNewGame = false;
		
		// mouse movement
		if (Camera.main != null && m_BallLocatorObject != null) {
			// The locator's screen position is cached once; drag offsets and the no-offset case
			// are measured against it.
			m_v3BallOriginPosition = m_BallLocatorObject.transform.position;
			m_v2BallOnScreenPosition = Camera.main.WorldToScreenPoint(m_v3BallOriginPosition);
			m_planeBall = new Plane(Camera.main.transform.forward, m_v3BallOriginPosition);
			m_planeBallFar = new Plane(Camera.main.transform.forward, m_v3BallOriginPosition + (Camera.main.transform.forward * m_BallControlsCurrent.m_BallFarPlaneDistance));
		}

		// level statistics
		levelDurationInSec = 0;
	
		// init avatar
		AvatarPlate.PlayAnim(0, GameManScript.Instance.CurrentTheme);
		AvatarPlate.PauseAnim();
		
		// score encapsulation
		m_iScore = 0;
		
		// ball number trace
		m_HudScript = FindObjectOfType(typeof(HudScript)) as HudScript; 
		
		// messages
		m_MessagesScript = GetComponent(typeof(MessagesScript)) as MessagesScript;		
		
		s_bRestarting = false;
		
		// set level text
		m_HudScript.SetLevel(GameManScript.Instance.CurrentLevelLinear);
		
		// Tutorial option
		GameObject tutorialClipManGameObject = GameObject.FindGameObjectWithTag("TutorialClipMan");
		if (tutorialClipManGameObject != null) {
			m_TutorialClipManScript = tutorialClipManGameObject.GetComponent(typeof(TutorialClipManScript)) as TutorialClipManScript;
			if (m_TutorialClipManScript != null)
			{
				// While the tutorial runs, Update skips drag input and GiveScore returns 0. Update
				// rebuilds the ball queue once the clip finishes.
				if (m_TutorialClipManScript.Execute(GameManScript.Instance.m_AlwaysShowTutorial))
					m_TutorialState = true;
			}
		}
		
		// start game
		BeginGame();
	}
	
	// balls stack
	private void RecreateBallsStack()
	{
		// balls stack init
		m_NextBallsStack = new Stack();
		
		// balls stack init
		GameObject levelParams = LevelParamsScript.Instance.gameObject;
		// Pushes the level's ball list from last to first, so element 0 ends on top and is thrown
		// first.
		BonusBallListScript ballList = levelParams.GetComponent(typeof(BonusBallListScript)) as BonusBallListScript;
		if (ballList) {
			for (int iCounter = ballList.m_BallsList.Length - 1; iCounter >= 0; iCounter--) {
				m_NextBallsStack.Push( ballList.m_BallsList[iCounter] );
			}
		}
		
		// balls calculating
		m_iNumBalls = m_NextBallsStack.Count;
		
		// Any waiting ball is removed because the queue is rebuilt from scratch, as when the
		// tutorial ends.
		if (m_BallObject != null) {
			Destroy(m_BallObject);
		}
		
		m_BallStackScript = FindObjectOfType(typeof(BallsStackScript)) as BallsStackScript;
		m_MsgStackScript = FindObjectOfType(typeof(MsgStackScript)) as MsgStackScript;
		m_AchStackScript = FindObjectOfType(typeof(AchStackScript)) as AchStackScript;
		
		// HUD types are listed in throw order, index 0 first, matching the pop order.
		int[] stackTypes = new int[ m_NextBallsStack.Count ];
		for (int iCounter = 0; iCounter < stackTypes.Length; iCounter++) {
			stackTypes[iCounter] = (int)(ballList.m_BallsList[iCounter].GetComponent(typeof(BaseBonusScript)) as BaseBonusScript).m_Type;
		}
		
		m_BallStackScript.Setup(stackTypes);
	}
		
	// init function
	void Awake()
	{
		// GameMan must exist before anything queries it. Instance is then resolved through the
		// GameLogic tag.
		CheckManagersAvailability();
		
		Instance.LevelHasBackObject	= false;
		Instance.BackObjectHitType = BackObjectsListScript.Types.Types_Max;
		
		m_AchManScript = AchieveManScript.Instance;
	}

	// methods
	void Start()
	{		
		m_GameMan = GameManScript.Instance;
		
		// switch device to portrait mode
		GameManScript.LockOrientation();
		
		m_Stats = ProfileManScript.GetInstance().GetStats();
		
		// Must precede RegisterChanneledSound, which parents channel objects under it.
		soundChannelsRoot = new GameObject("_SoundChannels");
		
		RegisterChanneledSound("block_hit_block", m_BlockHitBlockChannels);
		RegisterChanneledSound("ball_hit", 		  m_BallHitChannels);
		
		m_CameraOriginPos = Camera.main.transform.position;
	}
	
	public Vector3 CameraOriginPos
	{
		get { return m_CameraOriginPos; }
	}
	
	// check functions
	public bool IsLevelComplete()
	{
		// True for LevelEnding and every later enum value, including Inactive, because the
		// comparison uses the enum order.
		return (m_eState > eState.eState_BallFlying);
	}
	
	// restart
	public static void Restart()
	{
		// Only raises the flag. Update then does nothing until OnHudCreated clears it.
		s_bRestarting = true;
	}

	// light functions
	private void OnLightOn()
	{
	}
	private void OnLightOff()
	{
		// Starts the light cycle; the next two throws in OnBallThrown bring it back to On.
		m_eLightBonusState = eLightBonusState.eLightOff1;
	}

	// prefabs
	private void CheckManagersAvailability()
	{
		// Instantiates the GameMan prefab when no instance exists yet.
		if (GameManScript.Instance == null) {
			Object.Instantiate(m_GameManPrefab, Vector3.zero, Quaternion.identity);
		}		
	}

	private int CalculateNumberOfBlocks()
	{
		return GameObject.FindGameObjectsWithTag("Block").Length;
	}

	// sound functions
	public AudioClip GetRandomBlockHitBlockSound()
	{
		// Random.Range with int bounds excludes the upper bound, so any element can be chosen. The
		// array must not be empty.
		return m_BlockHitBlockSounds[Random.Range(0, m_BlockHitBlockSounds.Length)];
	}
	
	public void OnBlockHitBlock(GameObject block)
	{
		AudioSource.PlayClipAtPoint(GetRandomBlockHitBlockSound(), block.transform.position, SoundManScript.GetInstance().SfxVolume);
	}

	public void ScoreX2()
	{
		// Adds the current score again, doubling it under the same conditions as GiveScore. The
		// score is always a sum of multiples of ten, so rounding leaves the doubled amount exact.
		GiveScore(m_iScore, "score x2");
	}
	
	/// <summary>
	/// Returns the rounded amount actually added, or 0 once IsLevelComplete is true (which includes
	/// Inactive) or while the tutorial runs.
	/// </summary>
	public int GiveScore(int ScoreDelta, string debugInfo)
	{		
		// stop score calculating
		if (IsLevelComplete() || m_TutorialState)
			return 0;

		// calculate bouns
		int bonus = CalcGivenScore(ScoreDelta); 
		m_iScore += bonus;
		
		if (m_bDebugScores)
			print("score name: " + debugInfo + ", value: " + bonus + "      , overall: " + m_iScore);
		
		return bonus;
	}
	
	/// <summary>
	/// Same as GiveScore without the state and tutorial checks, so the end sequence can add points
	/// after IsLevelComplete turns true.
	/// </summary>
	public int GiveScoreForced(int ScoreDelta, string debugInfo)
	{
		// calculate bouns
		int bonus = CalcGivenScore(ScoreDelta); 
		m_iScore += bonus;
		
		if (m_bDebugScores)
			print("score name: " + debugInfo + ", value: " + bonus + "      , overall: " + m_iScore);
		
		return bonus;
	}
	
	public int CalcGivenScore(int ScoreDelta)
	{
		// Rounds positive values up to a multiple of ten: 200 gives 209/10*10 = 200, and 201 gives
		// 210. Integer division truncates toward zero, so -15 gives 0 and -25 gives -10.
		int result = ScoreDelta;
		result += 9;
		result /= 10;
		result *= 10;
		return result;
	}
	
	public int GetScore()
	{
		return m_iScore;
	}

	// block destroy
	public void OnDestroyBlock(GameObject block)
	{
		// Sent first so the block can react while it still exists. Destroy takes effect at the end
		// of the frame, so the block's position is still readable for the sound and effect.
		block.SendMessage("OnDestroying");
		 
		Destroy(block);
		
		// sound play
		AudioSource.PlayClipAtPoint(m_BlockDestroySound, block.transform.position, SoundManScript.GetInstance().SfxVolume);
		
		if ( m_DestroyEffectsPrefab != null) {
			Object.Instantiate(m_DestroyEffectsPrefab, block.transform.position, Quaternion.identity);
		}
	}
	
	// enums/events
	private enum eState
	{
		eState_CreatingHud,
		eState_BallPreparing,
		eState_WaitForPlayer,
		eState_BallFlying,
		eState_LevelEnding,
		eState_TransformBallToScores,
		eState_AfterEndWait,
		eState_LevelComplete,
		eState_GameOver,
		eState_Inactive
	}

	public static GameObject GetGameObject()
	{
		return GameObject.FindGameObjectWithTag("GameLogic");
	}
	
	// singleton methods
	public static LevelScript Instance
	{
		get
		{
			// Cached after the first successful lookup. Returns null while no GameObject carries
			// the GameLogic tag.
			if (m_Instance == null)
			{
				GameObject gameObject = GetGameObject();
				if (!gameObject)
					return null;
				m_Instance = gameObject.GetComponent(typeof(LevelScript)) as LevelScript;				
			}
			return m_Instance;
		}
	}
	
	// ball functions
	private Vector3 ScreenPointToPlane(Vector3 point, Plane plane)
	{
		// Casts a ray from the camera position through the screen point and returns where it meets
		// the plane, at the distance Raycast reports.
		Ray ray = Camera.main.ScreenPointToRay(point);
		ray.origin = Camera.main.transform.position;
		float fEnter;
		plane.Raycast(ray, out fEnter);
		return Camera.main.transform.position + ray.direction * fEnter;
	}
		
	public void BallReady()
	{
		// Only advances from BallPreparing, so a call in any other state has no effect.
		if (m_eState == eState.eState_BallPreparing) {
			m_eState = eState.eState_WaitForPlayer;
		}
	}
	
	private void PlayerTurn()
	{
		// Nothing spawns when no balls remain.
		if (m_iNumBalls <= 0) 
			return;

		// generate new ball
		GameObject ballPrefab = m_DefaultBallPrefab;
		// When the queue is empty but balls are still counted, the default prefab is used and the
		// avatar plays its empty animation.
		if ( m_NextBallsStack.Count > 0 ) {
			ballPrefab = m_NextBallsStack.Pop() as GameObject;
		} else {
			AvatarScript.GetInstance().PlayBallsEmpty();
		}
		
		// ball stack remove
		m_BallStackScript.Pop();
		
		// start ball
		m_BallObject = Object.Instantiate(ballPrefab, m_v3BallOriginPosition, Quaternion.identity) as GameObject;
		
		// Any prefab other than the default gets the bonus new-ball sound.
		bool bAddSound = (ballPrefab != m_DefaultBallPrefab);
		
		// Cleared by OnBallThrown, so null means the last ball was thrown and its successor not
		// yet spawned.
		m_CurrentBallPrefab = ballPrefab;
		
		m_BallObject.SendMessage("OnPrepare");
		
		m_eState = eState.eState_BallPreparing;
		
		m_BallObject.transform.position = m_v3BallOriginPosition;
		
		// play new-ball sound
		if (bAddSound) {
			AudioSource.PlayClipAtPoint(m_NewBonusBallSound, m_v3BallOriginPosition, SoundManScript.GetInstance().SfxVolume);
		} else {
			AudioSource.PlayClipAtPoint(m_NewBallSound, m_v3BallOriginPosition, SoundManScript.GetInstance().SfxVolume);
		}
		
		// get ball type
		BallScript ballScript = m_BallObject.GetComponent(typeof(BallScript)) as BallScript;
		if (ballScript) {
			EventManScript.GetInstance().OnBallNew(ballScript.m_Type);
		}
	}
		
	// drag finishing function
	private void AddMouseMove()
	{
		// Appends until the buffer holds m_BallAvgTicks samples. After that, each new sample
		// shifts every entry down one and is written last, so the buffer keeps the newest samples,
		// oldest first.
		if (m_iAvgTicksNum < m_BallAvgTicks)
		{
			m_SpeedPoints[m_iAvgTicksNum].MousePosition = Input.mousePosition;
			m_SpeedPoints[m_iAvgTicksNum].Time = Time.time;
			m_iAvgTicksNum++;
		}
		else
		{
			for (int i=0; i < m_BallAvgTicks-1; i++)
			{
				m_SpeedPoints[i].MousePosition = m_SpeedPoints[i+1].MousePosition;
				m_SpeedPoints[i].Time = m_SpeedPoints[i+1].Time;
			}
			m_SpeedPoints[m_BallAvgTicks-1].MousePosition = Input.mousePosition;
			m_SpeedPoints[m_BallAvgTicks-1].Time = Time.time;
		}
	}
	
	private string m_TmpAch = "0";
 	
	void OnGUI() 
	{
		// ball control debug info
		if (m_BallInputDeveloperMode) {
			
			// Draws the start, near and far rects in pixels, with the chosen aspect name, for
			// tuning the controls.
			GUI.enabled = true;
			GUI.contentColor = new Color(0, 0, 1);
			GUI.Box(m_BallControlsCurrent.m_BallStartRect, "start");
			
			GUI.enabled = true;
			GUI.contentColor = new Color(1, 0, 0);
			GUI.Box(m_BallControlsCurrent.m_BallInputRect, "near");
			
			GUI.enabled = false;
			GUI.contentColor = new Color(0, 1, 0);
			GUI.Box(m_BallControlsCurrent.m_BallFarRect, "far");

			GUI.TextArea(new Rect(0, 0, 100, 20), "aspect: " + aspectName);
			
			GUI.enabled = true;
		}
		
		if ( m_AchDebugMode ) {
			m_TmpAch = GUI.TextField(m_DebugAchInput, m_TmpAch);
			
			if ( GUI.Button(m_DebugAchInputBtn, "ach") ) {
				int iBtn;
				
				// The typed text is parsed as an integer and cast directly to the achievement
				// enum; text that is not a number is ignored.
				if ( int.TryParse(m_TmpAch, out iBtn) )
					AchieveManScript.Instance.SetAchive((AchieveManScript.EAchieve) iBtn);
			}
		}
		
	}
	
	public void Tmp_DestroyAllBlocks()
	{
		// Removes every Block, LightBlock and BallAsBlock object. The next periodic check then
		// finds no blocks and ends the level.
		Object[] items = FindObjectsOfType(typeof(GameObject));
		foreach (Object item in items) {
			GameObject itemAsGaemObject = item as GameObject;
			if (itemAsGaemObject) {
				if (itemAsGaemObject.tag == "Block" ||
					itemAsGaemObject.tag == "LightBlock" ||
					itemAsGaemObject.tag == "BallAsBlock") {
					Destroy(itemAsGaemObject);
				}
			}
		}
	}
	
	// level functions
	private bool CheckOnLevelComplete()
	{	
		// The level counts as cleared when no object tagged Block or LightBlock remains;
		// BallAsBlock objects do not count.
		GameObject block = GameObject.FindWithTag("Block");
		GameObject lightBlock = GameObject.FindWithTag("LightBlock");
		
		if (block == null && lightBlock == null) {
			// Clearing the level with no unthrown balls left counts toward LastBallStanding.
			if (m_iNumBalls == 0) {
				m_Stats.LastBallStanding++;
			}
			m_eState = eState.eState_LevelEnding;
			
			// The reported score includes the unthrown balls at m_ScoresPerBall each, rounded, so
			// 3 balls at 200 add 600. The end sequence later adds them to m_iScore one at a time.
			GameManScript.Instance.LevelPreEnd( m_iScore + CalcGivenScore(m_iNumBalls * m_ScoresPerBall) );
			
			EventManScript.GetInstance().OnLevelEnd(true, m_iNumBalls);
			
			return true;
		}
		
		return false;
	}
	
	// bonus functions
	public void GiveBonus(GameObject FromBlock, GameObject BonusPrefab)
	{
		// get block type if exists
		BlockScript.eBlockShape shape = BlockScript.eBlockShape.eBS_Other;
		// The shape comes from the source block only when it is tagged Block and has a
		// BlockScript; otherwise it stays eBS_Other.
		if (FromBlock && FromBlock.CompareTag("Block")) {
			BlockScript bs = FromBlock.GetComponent(typeof(BlockScript)) as BlockScript;
			if (bs) {
				shape = bs.m_BlockShape;
			}
		}
		
		// Ball bonuses join the queue. Any other bonus is spawned at the block only if tagged
		// Bonus, and is reported either way.
		if (BonusPrefab.CompareTag("Ball")) {
			
			// stop time wait
			if (m_CurrentBallPrefab == null) {
				// While a thrown ball is still flying, its successor has not been spawned yet.
				// PlayerTurn brings it now from the balls already queued, before the bonus is
				// counted and pushed, so the bonus becomes the ball after that.
				PlayerTurn();
			}
			
			m_iNumBalls++;
			m_NextBallsStack.Push(BonusPrefab);
			BallScript bs = BonusPrefab.GetComponent(typeof(BallScript)) as BallScript;
			if (bs) {
				bs.ShowBonusMsg();
			}
			
			// The HUD stack is pushed to match the queue.
			m_BallStackScript.Push((int)bs.m_Type);
			
			AudioSource.PlayClipAtPoint(m_BonusBallSound, Vector3.zero, SoundManScript.GetInstance().SfxVolume);
			
			EventManScript.GetInstance().OnBlockEvent(BlockScript.eBlockEvent.eBE_ActivateGiftBlock, shape, bs.m_Type);
			
		} else {
			
			if (BonusPrefab.CompareTag("Bonus")) {
				Object.Instantiate(BonusPrefab, FromBlock.transform.position, Quaternion.identity);
			}	
			
			BaseBonusScript bs = BonusPrefab.GetComponent(typeof(BaseBonusScript)) as BaseBonusScript;
			BaseBonusScript.eBonusType bonusType = BaseBonusScript.eBonusType.eBonus_NotBonus;
			if (bs) {
				bonusType = bs.m_Type;
				// A bonus can suppress the general bonus sound through m_IgnoreGeneralBonusSound.
				if (!bs.m_IgnoreGeneralBonusSound) {
					AudioSource.PlayClipAtPoint(m_BonusOtherSound, Vector3.zero, SoundManScript.GetInstance().SfxVolume);
				}
			}
			
			EventManScript.GetInstance().OnBlockEvent(BlockScript.eBlockEvent.eBE_ActivateGiftBlock, shape, bonusType);	
		}
		
	}

	public void GiveExtraBall()
	{
		m_iNumBalls++;
		// Adds a default ball. If it is now the only one, PlayerTurn spawns it at once, since no
		// ball was waiting.
		m_NextBallsStack.Push(m_DefaultBallPrefab);
		
		m_BallStackScript.Push((int)(m_DefaultBallPrefab.GetComponent(typeof(BaseBonusScript)) as BaseBonusScript).m_Type);

		if (m_iNumBalls == 1) {
			PlayerTurn();
		}
	}
	
	public MsgStackScript MsgStackScript
	{
		get { return m_MsgStackScript; }
	}
	
	public AchStackScript AchStackScript
	{
		get { return m_AchStackScript; }
	}
	
	/// <summary>
	/// Called after each throw. It clears m_CurrentBallPrefab, counts the ball type in the profile
	/// stats, starts the flying timer and advances the light cycle.
	/// </summary>
	private void OnBallThrown(BaseBonusScript.eBonusType BonusType)
	{
		////
		// ball statistics
		////
		
		m_CurrentBallPrefab = null;
		
		m_Stats.BallThrown++;
		switch (BonusType) {
		case BaseBonusScript.eBonusType.eBonus_NotBonus:
			m_Stats.SimpleBalls++;
			break;
		case BaseBonusScript.eBonusType.eBonus_BigBall:
			m_Stats.BigBalls++;
			break;
		case BaseBonusScript.eBonusType.eBonus_HeavyBall:
			m_Stats.HeavyBalls++;
			break;
		case BaseBonusScript.eBonusType.eBonus_DoubleSimpleBall:
			m_Stats.DoubleBalls++;
			break;
		case BaseBonusScript.eBonusType.eBonus_TripleSimpleBall:
			m_Stats.TrippleBalls++;
			break;
		case BaseBonusScript.eBonusType.eBonus_GlassBall:
			m_Stats.GlassBalls++;
			break;
		case BaseBonusScript.eBonusType.eBonus_ClayBall:
			m_Stats.ClayBalls++;
			break;
		case BaseBonusScript.eBonusType.eBonus_AcidBall:
			m_Stats.AcidBalls++;
			break;
		case BaseBonusScript.eBonusType.eBonus_TrippleFireBall:
			m_Stats.TrippleFireBalls++;
			break;
		}
		
		////// end statistics
		
		EventManScript.GetInstance().OnBallThrown(BonusType);
		
		// set ball flying state
		m_eState = eState.eState_BallFlying;
		m_fBallFlyingStartTime = Time.time;

		// light indicator
		if (m_eLightBonusState == eLightBonusState.eLightOff1)
		{
			m_eLightBonusState = eLightBonusState.eLightOff2;
			
			GameObject[] gameObjectsInScene = FindObjectsOfType(typeof(GameObject)) as GameObject[];
			foreach (GameObject item in gameObjectsInScene) {
				item.SendMessage("OnLightOn", SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (m_eLightBonusState == eLightBonusState.eLightOff2)
		{
			m_eLightBonusState = eLightBonusState.eLightOn;
			GameObject lb = GameObject.FindWithTag("LightBlock");
			if (lb)
			{
				lb.SendMessage("Deactivate");
			}
		}
	}
	public void SetInactive()
	{
		// Stops the Update logic and destroys blocks, balls, ball-blocks and background objects.
		m_eState = eState.eState_Inactive;

		GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
		GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");
		GameObject[] ballAsBlock = GameObject.FindGameObjectsWithTag("BallAsBlock");
		foreach (GameObject obj in blocks) {
			Destroy(obj);
		}
		foreach (GameObject obj in balls) {
			Destroy(obj);
		}
		foreach (GameObject obj in ballAsBlock) {
			Destroy(obj);
		}
		
		DestroyBackObjects();
	}
	
	public void SetHudBlock(bool value)
	{
		m_HudScript.Blocked = value; 
	}

	// background functions
	public void DestroyBackObjects()
	{
		GameObject manager = GameObject.FindGameObjectWithTag("BackObject");
		if (manager == null)
			return;
		
		BackObjectsManScript ctrl = manager.GetComponent<BackObjectsManScript>();
		if (ctrl) {
			// Destroy is deferred to the end of the frame, so the child count and indices stay
			// valid while the loop runs.
			int ChildCount = ctrl.transform.GetChildCount();
			for (int i = 0; i < ChildCount; i++) {
				Destroy( ctrl.transform.GetChild(i).gameObject );
			}
		}
	}
	
	/// <summary>
	/// Throws the current ball with a given velocity, skipping drag input. The ball count, sound
	/// and events match the normal release.
	/// </summary>
	public void TutorialBallThrow(Vector3 velocity)
	{
		// sound play
		AudioSource.PlayClipAtPoint(m_DropBallSound, m_v3BallOriginPosition, SoundManScript.GetInstance().SfxVolume);
		
		// The waiting ball is kinematic until thrown; turning that off lets physics move it after
		// OnBallThrow.
		m_BallObject.rigidbody.isKinematic = false;
		
		m_iNumBalls--;
		m_v3BallSpeed = velocity;
		// notify ball throw
		m_BallObject.SendMessage("OnBallThrow", m_v3BallSpeed);
		
		BallScript ballScript = m_BallObject.GetComponent(typeof(BallScript)) as BallScript;
		if (ballScript)
		{
			OnBallThrown(ballScript.m_Type);
		}
	}
	
	public GameObject BallObject
	{
		get { return m_BallObject; }
	}
	
	public int LevelDurationInSec
	{
		get { return (int) levelDurationInSec; }
	}
	
	// Update is called once per frame
	void Update()
	{
		////
		// !tutorial
		////
		if (m_TutorialState && m_TutorialClipManScript.IsFinished)
		{
			// When the tutorial clip ends, the queue is rebuilt so balls used in the tutorial are
			// restored, playing time restarts, and the first real ball is spawned.
			m_TutorialState = false;
			RecreateBallsStack();
			m_eState = eState.eState_BallPreparing;

			// zeroing level duration
			levelDurationInSec = 0;			

			// post event tutorial finish
			EventManScript.GetInstance().OnTutorialEnd();
			
			PlayerTurn();
		}
		
		// Inactive and CreatingHud skip everything, including time and stats.
		if (m_eState == eState.eState_Inactive || m_eState == eState.eState_CreatingHud)
			return;
		
		// if there is restart - don't any functionality
		if (s_bRestarting)
			return;
		
		// use for perfomance stopping
		m_iCounter++;

		// hacks
		for (int i = 0; i <= 8; i++) {
			// For i from 0 to 8, i + 49 gives nine consecutive key codes. Key i sets the speed to
			// min + i/8 of the range; for example, i = 4 with 10 and 100 gives 55.
			if (Input.GetKeyDown((KeyCode)(i + 49))) {
				float k = (float)i / 8;
				m_fDeveloperBallSpeed = m_BallDeveloperMinSpeed + k * (m_BallDeveloperMaxSpeed - m_BallDeveloperMinSpeed);
				break;
			}
		}		
				
		// Pausing freezes the timers, HUD refresh and state machine, but the key check above still
		// runs.
		if (Camera.main == null || m_GameMan.Paused)
			return;
				
		// calculate total play time
		levelDurationInSec += Time.deltaTime;
		
		// stats
		m_Stats.TimePlayed += Time.deltaTime;
		
		// hud
		if ((m_iCounter % m_iUpdateHudFreq) == 0) {
			// The HUD is refreshed every m_iUpdateHudFreq frames, not on every frame.
			m_HudScript.SetBalls(m_iNumBalls);
			m_HudScript.SetScore(m_iScore);
			
			if ( m_AchManScript != null ) {
				m_AchManScript.OnTimePlayedChanged( m_Stats.TimePlayed );
			}
		}
		
		// just skip update actions
		if (m_eState == eState.eState_Inactive)
			return;
		
		////
		// end states
		////
		if (m_eState == eState.eState_LevelEnding) {
			// check is last streak over			
			
			if ( m_MessagesScript.IsMessageQueueEmpty() ) {
				// play sound
				if (m_YouWinSound) {
					AudioSource.PlayClipAtPoint(m_YouWinSound, Vector3.zero, SoundManScript.GetInstance().SfxVolume);
				}
				
				// With no balls left, the code skips to the final wait, using m_BallsToScoreTime
				// as its length. Otherwise each remaining ball gets an equal slice; for example,
				// 1.5 s over 3 balls gives 0.5 s each.
				if (m_iNumBalls == 0) {
					m_eState = eState.eState_AfterEndWait;
					m_fWaitTimer = m_BallsToScoreTime;
				} else {
					m_eState = eState.eState_TransformBallToScores;
					m_fOneBallToScoreTime = m_BallsToScoreTime / m_iNumBalls;
					m_fBallToScoreTimer = m_fOneBallToScoreTime;
					m_iBallToScoreCounter = 0;
				}
			}
			
			return;
		}
		
		// balls to score transforming
		if (m_eState == eState.eState_TransformBallToScores) {
			
			// The loop converts one ball per expired slice and carries the overrun into the next
			// slice, so a long frame can convert several balls. Once the count is zero, the next
			// expiry starts the final wait.
			m_fBallToScoreTimer -= Time.deltaTime;
			if (m_fBallToScoreTimer < 0) {
				while (m_fBallToScoreTimer < 0) 
				{
					m_fBallToScoreTimer = m_fOneBallToScoreTime + m_fBallToScoreTimer;
					
					if (0 == m_iNumBalls) {
						m_eState = eState.eState_AfterEndWait;
						m_fWaitTimer = m_AfterEndWaitTime;
						return;
					}
					
					m_iNumBalls--;
					// stack shold be tuned so that lost of one ball will lead to unintended update
					if (0 == m_iBallToScoreCounter && m_BallObject != null) {
						// The first converted ball is the one waiting at the locator, so its
						// object is destroyed. Later balls come off the HUD stack over one slice
						// each.
						Destroy(m_BallObject);
						m_BallObject = null;
					} else {
						m_BallStackScript.Pop(m_fOneBallToScoreTime);
					}
					
					m_iBallToScoreCounter++;
					// Forced because GiveScore refuses scores in this state.
					GiveScoreForced(m_ScoresPerBall, "ball to score");
					
					// Restarts this object's own AudioSource for each converted ball.
					audio.Stop();
					
					audio.clip = m_BallToScoreSound;
					audio.volume = SoundManScript.GetInstance().SfxVolume;
					audio.Play();
				}
				
			}
			
			return;
		}
		
		// last pause time wait
		if (m_eState == eState.eState_AfterEndWait) {
			
			// When the wait runs out, the level is reported complete and Update goes idle.
			m_fWaitTimer -= Time.deltaTime;
			if (m_fWaitTimer < 0) {
				DestroyBackObjects();
				
				m_eState = eState.eState_Inactive;
				
				m_GameMan.LevelComplete();
				return;
			}
			
		}
		
		/////
		// gameplay states
		/////
		if (m_eState == eState.eState_BallFlying) {
			// After m_BallFlyingTime, the next ball is spawned, which sets BallPreparing and
			// leaves this branch on later frames.
			if ((m_iNumBalls != 0) && ((Time.time - m_fBallFlyingStartTime) > m_BallFlyingTime)) {
				PlayerTurn();
			}
			
			// After the last throw, a cleared level is checked every m_iCheckLevelCompleteFreq
			// frames. If m_BallFlyingTimeLast seconds pass first, the level is lost.
			if (m_iNumBalls == 0) {
				
				if ((m_iCounter % m_iCheckLevelCompleteFreq) == 0) {
					if (CheckOnLevelComplete()) {
						return;
					}
				}
				
				// last wait time
				if ((Time.time - m_fBallFlyingStartTime) > m_BallFlyingTimeLast) {
					m_GameMan.PreGameOver();
					EventManScript.GetInstance().OnLevelEnd(false, m_iNumBalls);
					
					// kill all backgroung floating objects
					DestroyBackObjects();
					
					m_GameMan.GameOver(m_iScore);
					m_eState = eState.eState_Inactive;
					return;
				}
			}
		}
				
		// Input is read only while a ball waits at the locator outside the tutorial. The
		// cleared-level check also runs here.
		if (m_eState == eState.eState_WaitForPlayer && m_BallObject != null && !m_TutorialState) {
			
			if ((m_iCounter % m_iCheckLevelCompleteFreq) == 0) {
				if (CheckOnLevelComplete()) {
					return;
				}
			}
			
			if (m_bDragStarted) {
				
				// get mouse position
				if (Input.GetMouseButton(0)) {
					// ball drag around locator position
					Vector2 v2Delta = m_v2StartDragPosition - m_v2BallOnScreenPosition;
					
					Vector3 v3CurMousePos = Input.mousePosition;
					v3CurMousePos.x -= v2Delta.x;
					v3CurMousePos.y -= v2Delta.y;
					v3CurMousePos.z = 0.0f;
					
					// ball on location
					m_BallObject.transform.position = ScreenPointToPlane(v3CurMousePos, m_planeBall);
					
					AddMouseMove();
				}
				// mouse button released
				else {
					
					m_bDragStarted = false;
					
					float TimeDif;
					
					Vector3 v3StartDragMousePos = Vector3.zero, v3FinishDragMousePos = Vector3.zero;
					
					// calculate time
					if (m_iAvgTicksNum > 1) {
						// Picks the oldest sample within m_BallAvgTime of the newest, but never
						// later than the second newest. For example, samples at 0, 0.1, 0.2, 0.3
						// and 0.35 s with a 0.2 s window give index 2 and a TimeDif of 0.15 s.
						int ind = 0;
						while ((m_SpeedPoints[m_iAvgTicksNum - 1].Time - m_SpeedPoints[ind].Time) > m_BallAvgTime && ind < (m_iAvgTicksNum - 2)) ind++;
						v3StartDragMousePos = m_SpeedPoints[ind].MousePosition;
						v3FinishDragMousePos = m_SpeedPoints[m_iAvgTicksNum - 1].MousePosition;
						TimeDif = m_SpeedPoints[m_iAvgTicksNum - 1].Time - m_SpeedPoints[ind].Time;
					} else {
						// Fewer than two samples, or a time span under 0.0001 s below, cancels the
						// throw and returns the ball to the locator.
						m_iAvgTicksNum = 0;
						m_BallObject.transform.position = m_v3BallOriginPosition;
						return;
					}
					
					m_iAvgTicksNum = 0;
					if (TimeDif < 0.0001f) {
						m_iAvgTicksNum = 0;
						m_BallObject.transform.position = m_v3BallOriginPosition;
						return;
					}
					
					// sound play
					AudioSource.PlayClipAtPoint(m_DropBallSound, m_v3BallOriginPosition, SoundManScript.GetInstance().SfxVolume);
					
					// start falling
					m_BallObject.rigidbody.isKinematic = false;
					
					// refresh speed (start point)
					Vector2 v2Delta = m_v2StartDragPosition - m_v2BallOnScreenPosition;
					
					// The ball is placed at the final drag point before the speed is computed, so
					// the aim runs from where it is released.
					Vector3 v3CurMousePos = v3FinishDragMousePos;
					v3CurMousePos.x -= v2Delta.x;
					v3CurMousePos.y -= v2Delta.y;
					v3CurMousePos.z = 0.0f;
					m_BallObject.transform.position = ScreenPointToPlane(v3CurMousePos, m_planeBall);
					
					// calculate ball moving params
					Vector3 v3StartRealMousePos = ScreenPointToPlane(v3StartDragMousePos, m_planeBall);
					Vector3 v3FinishRealMousePos = ScreenPointToPlane(v3FinishDragMousePos, m_planeBall);
							
					// Average world-space velocity on the near plane over the chosen window; only
					// its magnitude S is used.
					Vector3 v3AvgVelocity = (v3FinishRealMousePos - v3StartRealMousePos) / TimeDif;
					
					// translate to for plane
					float nx = (v3CurMousePos.x - m_BallControlsCurrent.m_BallInputRect.x) / m_BallControlsCurrent.m_BallInputRect.width;
					float ny = (Screen.height - v3CurMousePos.y - m_BallControlsCurrent.m_BallInputRect.y) / m_BallControlsCurrent.m_BallInputRect.height;
					
					m_TmpVector.x = nx * m_BallControlsCurrent.m_BallFarRect.width + m_BallControlsCurrent.m_BallFarRect.x;
					m_TmpVector.y = Screen.height - (ny * m_BallControlsCurrent.m_BallFarRect.height + m_BallControlsCurrent.m_BallFarRect.y);
					m_TmpVector.z = 0.0f;
					
					Vector3 v3Dest = ScreenPointToPlane(m_TmpVector, m_planeBallFar);

					
					// calculate ball velocity
					float S = v3AvgVelocity.magnitude;
					
					if (m_BallDeveloperMode) { // developer mode for testing
						
						Vector3 absoluteDelta = m_BallObject.transform.position - Camera.main.transform.position;
						absoluteDelta.Normalize();
						
						// Developer throws go straight away from the camera through the ball at
						// the key-selected speed, ignoring the drag.
						m_v3BallSpeed = absoluteDelta * m_fDeveloperBallSpeed;
						
					}
					else { // release mode
						
						// The release speed points from the ball toward the far-plane aim point.
						// Its size is m_BallCoefN times the drag speed, clamped to m_MaxBallSpeed.
						m_v3BallSpeed = (v3Dest - m_BallObject.transform.position).normalized * m_BallControlsCurrent.m_BallCoefN * S;
						
						if (m_v3BallSpeed.magnitude > m_MaxBallSpeed) {
							m_v3BallSpeed = m_v3BallSpeed.normalized * m_MaxBallSpeed;
						}
					}
					
					// debug info
					if (m_bDebugBallSpeed || m_BallDeveloperMode) {
						print("ball pos: " + m_BallObject.transform.position.ToString());
						print("ball velocity: " + m_v3BallSpeed);
						print("ball velocity(magnitude): " + m_v3BallSpeed.magnitude);
					}
					
					// The count drops before OnBallThrown, so the flying state sees only the balls
					// still left.
					m_iNumBalls--;
					
					// notify ball throw
					m_BallObject.SendMessage("OnBallThrow", m_v3BallSpeed);
					BallScript bs = m_BallObject.GetComponent(typeof(BallScript)) as BallScript;
					if (bs) {
						OnBallThrown(bs.m_Type);
					}
				}
			}
			else if (Input.GetMouseButton(0)) {
				////
				// drag logic 
				////
				
				m_TmpVector.x = Input.mousePosition.x;
				m_TmpVector.y = Input.mousePosition.y;
				m_TmpVector.z = 0.0f;
				
				Ray ray = Camera.main.ScreenPointToRay(m_TmpVector);
				RaycastHit hit;
				
				// A drag starts when the press hits the ball collider within 1000 units, or lands
				// inside the start rect converted from top-down GUI coordinates.
				bool bBallHit = m_BallObject.collider.Raycast(ray, out hit, 1000);
				bool bBallInHitArea = false;
				if (bBallHit == false 
				&& m_TmpVector.x > m_BallControlsCurrent.m_BallStartRect.x && m_TmpVector.x < m_BallControlsCurrent.m_BallStartRect.xMax 
				&& m_TmpVector.y > Screen.height - m_BallControlsCurrent.m_BallStartRect.yMax && m_TmpVector.y < Screen.height - m_BallControlsCurrent.m_BallStartRect.y) {
					bBallInHitArea = true;
				}
				
				if (bBallHit || bBallInHitArea) {
					m_bDragStarted = true;
					
					AudioSource.PlayClipAtPoint(m_TapStartSound, m_v3BallOriginPosition, SoundManScript.GetInstance().SfxVolume);
					
					// Only a press on the ball keeps its grab offset, and only when
					// m_BallCenterDrag is off. A press in the start rect snaps the ball centre to
					// the cursor.
					if (bBallHit && !m_BallCenterDrag) {
						// get general offset
						m_v2StartDragPosition = Input.mousePosition;
					} else {
						m_v2StartDragPosition = m_v2BallOnScreenPosition;
					}
					
					// The press itself is the first drag sample, so a throw needs at least one
					// more frame with the button held.
					m_iAvgTicksNum = 0;
					m_SpeedPoints[m_iAvgTicksNum].MousePosition = Input.mousePosition;
					m_SpeedPoints[m_iAvgTicksNum].Time = Time.time;
					m_iAvgTicksNum++;
				}
			}
		}
	}
};
