/*
 * Handles a ball's grow-in animation, its launch and its collisions. OnPrepare makes the body
 * kinematic and starts a two-phase scale animation, which Update plays before calling
 * LevelScript.Instance.BallReady(). OnBallThrow arms collision handling. After that,
 * OnCollisionEnter fills a shared static hit record and sends it to any block or ball it strikes
 * via SendMessage. Update also reports the ball to LevelScript once it drifts out of range.
 */
using UnityEngine;

public class BallScript : BaseBonusScript
{
	public float m_OffsetRejection = 30.0f;

	public int m_Score = 50;

	/// <summary>
	/// Every ball shares this one instance. It is refilled just before each SendMessage, which runs
	/// the receiver synchronously, so a receiver that holds on to the reference will see later hits
	/// overwrite it.
	/// </summary>
	protected static BlockScript.HitInfo
		s_HitInfo = new BlockScript.HitInfo();

	public GameObject m_BlockDestroyPrefab;

	public AudioClip m_BlockHitSound;
	public AudioClip m_TableHitSound;
	public AudioClip m_ThrowBallSound;

	protected bool m_DestroyPowered = false;

	public string m_BonusMsg;

	public float m_HitPowerCoef = 1.0f;

//preparation state
	public float m_PreparingSizeFactor = 1.2f;
	public float m_PreparingTime1 = 0.4f;
	public float m_PreparingTime2 = 0.1f;

	protected ePreparingState m_ePreparingState = ePreparingState.eNotReady;


  /////////Implementation
  
 	protected float m_fPreparingTime = 0;

	protected bool m_bBallThrown = false;

	protected Vector3 m_vec3Scale = new Vector3();

	protected void Awake()
    {

    }

	public bool IsBallThrown()
	{
		return m_bBallThrown;
	}

    public void ShowBonusMsg()
    {
		LevelScript.Instance.MsgStackScript.AddMsg(m_Type,
                 AvalonSingletonMonoBehaviourAuto<AvalonLocalization>.instance.GetString(m_BonusMsg), 1);
    }

	protected void OnDestroying()
	{
			LevelScript.Instance.GiveScore(m_Score, "def ball destroying");
	}

	protected void OnBallThrow(Vector3 Velocity)
	{
		m_bBallThrown = true;

		// Retagging makes other thrown balls treat this one as a block target in their
		// OnCollisionEnter.
		gameObject.tag = "BallAsBlock";

		gameObject.rigidbody.WakeUp();

		gameObject.rigidbody.velocity = Velocity;

   		if (m_ThrowBallSound != null) //play ball thrown sound to table position
       	{
	      AudioSource.PlayClipAtPoint(m_ThrowBallSound, transform.position, SoundManScript.GetInstance().SfxVolume);
		}

	}

	protected void OnPrepare()
	{

		ApplyScaleFactor(0.0f);

		m_ePreparingState = ePreparingState.ePreparing1;
		m_fPreparingTime = 0.0f;

		//while preparing, disable physics
		gameObject.rigidbody.isKinematic = true;

	}

	/*********************Collision**********************/
	void OnHitByBall(BlockScript.HitInfo hitInfo)
	{
		// Only destroy-powered hits remove this ball, and not while the level marks balls
		// fireproof.
		if (hitInfo.bDestroyPowered == true)
		{
			if (LevelScript.Instance.m_bBallsFireProof == false)
			{
				Destroy(gameObject);
			}
		}

	}

	protected void OnCollisionEnter(Collision info)
	{
		// Contacts before OnBallThrow are ignored, so no sound, hit or achievement happens before
		// the throw.
		if(IsBallThrown() == false)
			return;

		bool IsBlock = info.gameObject.CompareTag("Block") || info.gameObject.CompareTag("LightBlock");
		bool IsBallAsBlock = info.gameObject.CompareTag("BallAsBlock");
		bool IsBackWall = info.gameObject.CompareTag("BackWall");

		// The back wall is not in the block set, so hitting it also plays the table sound below.
		if (IsBackWall)
		{
			AchieveManScript.Instance.OnBackWallHit();
		}

		if (IsBlock || IsBallAsBlock)
		{
			HitBlock(info.gameObject);

			s_HitInfo.bDestroyPowered = m_DestroyPowered;
			// Impact strength is the summed contact impulse magnitude scaled by m_HitPowerCoef.
			// For example, a magnitude of 20 with a coef of 1.5 gives 30.
			s_HitInfo.fHitPower = info.impactForceSum.magnitude*m_HitPowerCoef;
//we have to pass Object, because after hit by ball, block script could ignore
//hit info due to it's effects properties
			s_HitInfo.Obj = info.gameObject; 

			info.gameObject.SendMessage("OnHitByBall", s_HitInfo);
		}
		else
		{
			if(m_TableHitSound)
				LevelScript.Instance.PlayChanneledSound("ball_hit", m_TableHitSound, transform.position);
		}
	}

	protected virtual void HitBlock(GameObject block)
	{
		//play block hit sound to table position
			if (m_BlockHitSound)
            {
			LevelScript.Instance.PlayChanneledSound("ball_hit", m_BlockHitSound,
                                                    transform.position);
																						
            }

		if (m_DestroyPowered && m_BlockDestroyPrefab)
		{
			GameObject.Instantiate(m_BlockDestroyPrefab, transform.position, Quaternion.identity);
		}
	}

	protected virtual void ApplyScaleFactor(float scale)
	{
		m_vec3Scale.x = m_vec3Scale.y = m_vec3Scale.z = scale;
		transform.localScale = m_vec3Scale;
	}

	protected void Update()
	{
		//update preparing state
                if(m_ePreparingState != ePreparingState.eReady)
                {

		// Time accumulates in every state except eReady. OnPrepare resets it to 0 before phase
		// one.
		m_fPreparingTime += Time.deltaTime;

		}

		float scale = 0.0f;

		if(m_ePreparingState == ePreparingState.ePreparing1)
		{

			// Phase one grows linearly from 0 to m_PreparingSizeFactor over m_PreparingTime1. With
			// 1.2 and 0.4, t = 0.2 gives 0.6.
			scale = m_PreparingSizeFactor*m_fPreparingTime/m_PreparingTime1;

			if(m_fPreparingTime > m_PreparingTime1)
			{
				m_fPreparingTime = 0.0f;
				scale = m_PreparingSizeFactor;

				// The phase-two block then runs in the same frame with time 0 and applies the same
				// peak scale.
				m_ePreparingState = ePreparingState.ePreparing2;
			}

			ApplyScaleFactor(scale);
		}

		if(m_ePreparingState == ePreparingState.ePreparing2)
		{
			// Phase two shrinks linearly from the peak back to 1 over m_PreparingTime2. With 1.2
			// and 0.1, t = 0.05 gives 1.1.
			scale = m_PreparingSizeFactor + (1.0f - m_PreparingSizeFactor)*m_fPreparingTime/m_PreparingTime2;

			if(m_fPreparingTime > m_PreparingTime2)
			{
				scale = 1.0f;
				m_ePreparingState = ePreparingState.eReady;

				//inform level script
				LevelScript.Instance.BallReady();
			}

			ApplyScaleFactor(scale);
		}

		
	    	float x = Mathf.Abs(transform.position.x);
		float y = Mathf.Abs(transform.position.y);
		float z = Mathf.Abs(transform.position.z);

		// Any axis beyond m_OffsetRejection (default 30) counts as out of play, and the check
		// repeats each frame while the object stays there.
		if(x > this.m_OffsetRejection ||
		   y > this.m_OffsetRejection ||
		   z > this.m_OffsetRejection)
		{
			LevelScript.Instance.OnDestroyBlock(gameObject);
		}

	}

	protected enum ePreparingState
	{
		eNotReady,
		ePreparing1,
		ePreparing2,
		eReady
	}

}
