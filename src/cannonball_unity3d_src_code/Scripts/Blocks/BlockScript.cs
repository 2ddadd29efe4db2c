/*
 * Gives each physics block hit points, bonus-gift handling and removal when it leaves the play
 * area. Awake copies tuning from the logic material prefab, scaling score and rigidbody mass, and
 * may spawn a random-bonus helper that calls back SetGiftBonusPrefab. Ball hits (OnHitByBall) and
 * collisions go through ProcessHpHit, which lowers hp, swaps materials at stage thresholds and, at
 * zero, destroys the block with score and an event. Gift blocks instead hand their bonus to
 * LevelScript once, guarded by m_bBonusGiven. Update counts down the sound mute timer and, every
 * tenth frame, asks LevelScript to remove blocks that stayed outside the height band too long or
 * moved too far from the origin.
 */
using UnityEngine;

public class BlockScript : MonoBehaviour
{
	/// <summary>
	/// If the absolute x, y or z position exceeds this, Update passes the block to
	/// LevelScript.OnDestroyBlock.
	/// </summary>
	public float m_OffsetRejection = 30.0f;
	/// <summary>
	/// Collisions with a relative speed below this play no hit sound, but they can still cause
	/// damage.
	/// </summary>
	public float m_MinVelocity = 4;
	/// <summary>
	/// When true, a played hit sound silences this block for m_MuteTimeOut seconds. When false,
	/// collisions with a positive relative x velocity are muted instead.
	/// </summary>
	public bool m_MuteByTimer = true;
	public float m_MuteTimeOut = 0.5f;
	public int m_Score = 50;
	/// <summary>
	/// Compared against a squared distance in OnExternalExplosion, so 5 reaches blocks with sqrDist
	/// up to 25.
	/// </summary>
	public float m_ExplosionAffectDist = 5;


	public GameObject m_GiftBonusPrefab;
	public GameObject m_GiftActivationEffect;

	public bool m_LogHp = false;

	public GameObject m_LogicMaterialPrefab;
	
	public eBlockShape m_BlockShape = eBlockShape.eBS_Other;

	/// <summary>
	/// Parallel to m_HpStages: crossing threshold i shows m_HpMaterials[i], so it needs at least as
	/// many entries.
	/// </summary>
	public Material[] m_HpMaterials;

	public GameObject m_ZeroHpEffect;//played when block is destroyed
	public GameObject m_SwitchHpStageEffect;//played when is damaged

	/////////Implementation
	private float m_MuteTimer = 0;

	/// <summary>
	/// Height band and timeout are copied from LevelScript in Awake. A start time of -1 means the
	/// block is currently inside the band.
	/// </summary>
	private float m_fRejectTimeMinY = 0;
	private float m_fRejectTimeMaxY = 0;
	private float m_fRejectTime = 0;
	private float m_fRejectStartTime = -1;
	private int m_iTickCount = 0;
	/// <summary>
	/// Update runs the rejection check only when m_iTickCount is a multiple of this.
	/// </summary>
	private int m_iRejectionCheckFreq = 10;

	private int m_Hp = 100;
	private bool m_IgnoreDestroyPower = false;
	private int[] m_HpStages = null;
	private float m_OtherHitInfluence = 0.0f;

	/// <summary>
	/// Applied to every hit power in ProcessHpHit; nothing here changes it from 1.
	/// </summary>
	private float m_fImpulseToHpCoef = 1.0f;

	private float m_HitThershold = 10;

    	private int m_MaxHp = 100;
	private float m_MassCoef = 1.0f;
	private float m_ScoreCoef = 1.0f;

	/// <summary>
	/// Keeps GiveBonus to at most one call, even if the block is hit again before its deferred
	/// destruction.
	/// </summary>
	private bool m_bBonusGiven = false;

//randomizes blocks bonuses and assignes HP logic material
	void Awake()
	{

		//tell our bonus script to randomize
		if(m_GiftBonusPrefab && m_GiftBonusPrefab.CompareTag("RandomBonus"))
		{
		   // Parented to this block so the helper can reach SetGiftBonusPrefab through
		   // transform.parent.
		   GameObject random = Instantiate(m_GiftBonusPrefab) as GameObject;

		    random.transform.parent = transform;
		    random.SendMessage("OnGenerateRandomBonus");

		}

		m_bBonusGiven = false;

		m_fRejectTimeMinY = LevelScript.s_RejectBlocksMinY;
		m_fRejectTimeMaxY = LevelScript.s_RejectBlocksMaxY;
		m_fRejectTime = LevelScript.s_RejectBlocksTime;

		m_fRejectStartTime = -1;

		if(m_LogicMaterialPrefab)
		{
			// Values are only read from the prefab's component; the m_HpStages array reference is
			// shared, not copied.
			BlockLogicMaterialScript script = m_LogicMaterialPrefab.GetComponent(typeof(BlockLogicMaterialScript)) as BlockLogicMaterialScript;

			if(script)
			{
				m_IgnoreDestroyPower = script.m_IgnoreDestroyPower;

				m_HitThershold = script.m_HitThershold;

				m_MaxHp = script.m_MaxHp;
				m_HpStages = script.m_HpStages;

				m_MassCoef = script.m_MassCoef;
				m_ScoreCoef = script.m_ScoreCoef;

				// Truncated: a score of 50 with coefficient 1.5 gives 75, and with 1.33 gives 66.
				m_Score = (int)(m_ScoreCoef * m_Score);

				rigidbody.mass = m_MassCoef*rigidbody.mass;

				m_OtherHitInfluence = script.m_OtherHitInfluence;
			}
		}

		// Runs after the copy, so hp starts at the material's maximum, or at 100 without a
		// material.
		m_Hp = m_MaxHp;
	}

	public void SetGiftBonusPrefab(GameObject Prefab)
	{
		m_GiftBonusPrefab = Prefab;
	}

	/// <summary>
	/// Returns false only when the block has no hp stages, letting the caller raise its own touch
	/// event. Non-ball hits are scaled by m_OtherHitInfluence, so an influence of 0 means
	/// collisions never cause damage.
	/// </summary>
	bool ProcessHpHit(float fPower, bool IsBall)
	{
		fPower *= m_fImpulseToHpCoef;

		if(!IsBall)
		{
			fPower *= m_OtherHitInfluence; 
		}

		if(m_HpStages != null && m_HpStages.Length > 0)
		{
			//already destroyed, waits for its deferred destruction
			if(m_Hp <= 0)
				return true;

			// The old hp is kept to detect which stage thresholds this hit crossed.
			int OldHp = m_Hp;

			//little ball hits are ignored
			if(fPower < m_HitThershold)
			{
				// Weak hits are zeroed, not reduced: with a threshold of 10, power 9.9 does
				// nothing and power 10 removes 10 hp.
				fPower = 0;
			}

			// The cast truncates, so power 12.7 removes 12 hp.
			m_Hp -= (int)fPower;

			if(m_LogHp)
			{
				print("block hit: " + this.gameObject.name + ", Power: " + fPower  + ", Hp: " + OldHp + "-" + fPower + " = " + m_Hp);
			}

			// Stages switch only while the block is alive. The loop stops at the first listed
			// threshold crossed, so a hit past two thresholds shows the earlier-listed material.
			if(m_Hp > 0)
			for(int i = 0; i < m_HpStages.Length; i++)
			{
				bool IsInStage = (OldHp > m_HpStages[i]) && (m_Hp <= m_HpStages[i]);

				if(IsInStage)
				{
					if(m_HpMaterials != null )
					{
						gameObject.renderer.material = m_HpMaterials[i];

          				       if(m_SwitchHpStageEffect != null)
                    			       {
                      					 GameObject.Instantiate(m_SwitchHpStageEffect, transform.position, Quaternion.identity);
                    			       }

						break;
					}
				}
			}

			//notify
			if(m_Hp > 0)
			{
  			 EventManScript.GetInstance().OnBlockEvent(eBlockEvent.eBE_TouchSimpleBlock, m_BlockShape,
						BaseBonusScript.eBonusType.eBonus_NotBonus);
			}
			else
			{
          			if(m_ZeroHpEffect != null)
                    		{
                      			GameObject.Instantiate(m_ZeroHpEffect, transform.position, Quaternion.identity);
                    		}

				// Destroy is deferred until the end of the frame, so the score and event below
				// still run. The m_Hp <= 0 check above stops later hits from counting again.
				Destroy(gameObject);

				LevelScript.Instance.GiveScore(m_Score, "block destroyed");

  			 	EventManScript.GetInstance().OnBlockEvent(eBlockEvent.eBE_DestroySimpleBlock, m_BlockShape,
						BaseBonusScript.eBonusType.eBonus_NotBonus);
			}
      return true;
		}

   return false;
	}

	/// <summary>
	/// Only blocks whose gift is an explosion bonus react. Within m_ExplosionAffectDist they give
	/// the bonus once and are destroyed.
	/// </summary>
	public void OnExternalExplosion(float sqrDist)
	{
		//explosion only effects explosion bonus blocks
		if(m_GiftBonusPrefab == false)
			return;

        	BaseBonusScript script = m_GiftBonusPrefab.GetComponent<BaseBonusScript>();

        	if(!script || script.m_Type != BaseBonusScript.eBonusType.eBonus_Explosion)
        	{
        	  	return;
        	}

		if(sqrDist > m_ExplosionAffectDist * m_ExplosionAffectDist)
			return;

		if(m_bBonusGiven == false)
		{
			LevelScript.Instance.GiveBonus(gameObject, m_GiftBonusPrefab);

			m_bBonusGiven = true;
		}

		Destroy(gameObject);
	}

	/// <summary>
	/// A destroy-powered hit on a plain block that does not ignore it destroys the block outright
	/// with score. Other hits on a plain block go through ProcessHpHit. Gift blocks give their
	/// bonus once and are destroyed unless tagged LightBonus.
	/// </summary>
	void OnHitByBall(BlockScript.HitInfo hitInfo)
	{
		//hitted by fireball
		if(m_GiftBonusPrefab == false && hitInfo.bDestroyPowered == true && m_IgnoreDestroyPower == false)
		{
			Destroy(gameObject);

			LevelScript.Instance.GiveScore(m_Score, "block destroyed by ball");
			
  			 EventManScript.GetInstance().OnBlockEvent(eBlockEvent.eBE_DestroySimpleBlock, m_BlockShape,
						BaseBonusScript.eBonusType.eBonus_NotBonus);
		}
		else
		{
			if(m_GiftBonusPrefab == null)
			{
				if(ProcessHpHit(hitInfo.fHitPower, true) == false)
				{
			 		EventManScript.GetInstance().OnBlockEvent(eBlockEvent.eBE_TouchSimpleBlock, m_BlockShape,
						BaseBonusScript.eBonusType.eBonus_NotBonus);
				}
			}
			else
			{

		                if(m_bBonusGiven == false)
		                {

					LevelScript.Instance.GiveBonus(gameObject, m_GiftBonusPrefab);

					m_bBonusGiven = true;
		                }

				//we should destroy block, because we could simply damage it

				//if light bonus, block must survive
				if(m_GiftBonusPrefab.CompareTag("LightBonus") == false)
				{
					PlayActivationEffect();
                  			GameObject.Destroy(gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Retags the block as a plain Block, stops its child particle emitter and clears the gift, so
	/// later ball hits take the plain-block path.
	/// </summary>
	void Deactivate()
	{
		tag = "Block";

		ParticleEmitter emitter = GetComponentInChildren(typeof(ParticleEmitter)) as ParticleEmitter;

		if(emitter)
		{
			emitter.emit = false;
		}

		m_GiftBonusPrefab = null;
	}

	void PlayActivationEffect()
	{
		//if we have given bonus, display some effect
         	if(m_GiftActivationEffect != null)
         	{
 			GameObject.Instantiate(m_GiftActivationEffect, transform.position, Quaternion.identity);
		}
	}

	void OnCollisionEnter(Collision info)
	{
		//mute timer prevents multiple collisions with other block, cause block may stuck
		bool mute = false;

		// Muted while the timer runs (timer mode), or when relative x velocity is positive
		// (non-timer mode).
		if( (m_MuteByTimer == true && m_MuteTimer > 0.001f) ||
	 	    (m_MuteByTimer == false && info.relativeVelocity.x > 0.0f) )
		{
			mute = true;
		}

		if(info.relativeVelocity.magnitude < m_MinVelocity)
		{
			mute = true;
		}

		bool IsBlock = info.gameObject.CompareTag("Block") || info.gameObject.CompareTag("LightBlock");
		bool IsNotBall = !info.gameObject.CompareTag("Ball") && !info.gameObject.CompareTag("BallAsBlock");

		if(IsNotBall)
		{
			// Damage is applied whether or not the sound is muted.
			ProcessHpHit(info.impactForceSum.magnitude, false);
		}

		if(IsBlock)
		{
			//play block hit sound to table position
			if(mute == false)
			{
				if(m_MuteByTimer)
				{
					// Both blocks are muted, so the same contact does not play a second sound from
					// the other block.
					Mute();

         			 	BlockScript block = info.gameObject.GetComponent(typeof(BlockScript)) as BlockScript;

					if(block != null)
						block.Mute();
				}
				
				LevelScript.Instance.PlayChanneledSound("block_hit_block",
                                           LevelScript.Instance.GetRandomBlockHitBlockSound(),
                                           transform.position);
			}
		}
		else //square hit sound
		{
			//prevent mute timer extension

			if(mute == false)
			{
				Mute();
				
				LevelScript.Instance.PlayChanneledSound("block_hit_block",
                                           LevelScript.Instance.GetRandomBlockHitBlockSound(),
                                           transform.position);
			}

		}

	}

	// Use this for initialization
	void Start ()
    {       
    }

	/// <summary>
	/// Restarts the mute countdown. Update lowers it to 0, and OnCollisionEnter treats anything
	/// above 0.001 as muted.
	/// </summary>
	public void Mute()
	{
		m_MuteTimer = m_MuteTimeOut;
	}

	/// <summary>
	/// Awards the block's score and reports eBE_OutBlock.
	/// </summary>
	void OnDestroying()
	{
				LevelScript.Instance.GiveScore(m_Score, "block destroyed");

	 		EventManScript.GetInstance().OnBlockEvent(eBlockEvent.eBE_OutBlock, m_BlockShape,
				BaseBonusScript.eBonusType.eBonus_NotBonus);
	}
	
	// Update is called once per frame
	void Update()
	{
		//update mute state
		m_MuteTimer -= Time.deltaTime;
		if (m_MuteTimer < 0) m_MuteTimer = 0;

		m_iTickCount++;

		//update block rejection state
		//but not every tick

		if(m_iTickCount%m_iRejectionCheckFreq == 0)
		{
		Vector3 Pos = transform.position;

		// True when y lies outside [m_fRejectTimeMinY, m_fRejectTimeMaxY].
		bool IsOverRejectionMin = (Pos.y < m_fRejectTimeMinY || Pos.y > m_fRejectTimeMaxY);

		bool Reject = false;

		//if block is not under minimum
		if(!IsOverRejectionMin)
		{
			// Returning inside the band resets the timer, so time spent outside must be
			// continuous.
			m_fRejectStartTime = -1;
		}
		else
		{

			if(m_fRejectStartTime < 0)
			{
				// The first check outside the band records the start time. With m_fRejectTime 2
				// and a start at t=10, rejection happens at the first check after t=12.
				m_fRejectStartTime = Time.time;
			}
			else
			{
		if(m_fRejectStartTime > 0 && IsOverRejectionMin)
		{
				if(Time.time - m_fRejectStartTime > m_fRejectTime)
				{
					Reject = true;
				}
		}
			}
		}

			// Leaving the cube of half-size m_OffsetRejection triggers removal at once, without
			// the band timer.
			float x = Mathf.Abs(transform.position.x);
			float y = Mathf.Abs(transform.position.y);
			float z = Mathf.Abs(transform.position.z);

			if(Reject == true ||
			x > this.m_OffsetRejection ||
		   	y > this.m_OffsetRejection ||
		  	 z > this.m_OffsetRejection)
			{
				LevelScript.Instance.OnDestroyBlock(gameObject);
			}

		}

	}

	/// <summary>
	/// Payload of OnHitByBall: bDestroyPowered lets a ball destroy plain blocks outright, and
	/// fHitPower feeds ProcessHpHit.
	/// </summary>
	public struct HitInfo
	{
		public bool bDestroyPowered;
		public float fHitPower;
		public GameObject Obj;
	}

	public enum eBlockEvent
	{
		eBE_TouchSimpleBlock,
		eBE_OutBlock,
		eBE_DestroySimpleBlock,
		eBE_ActivateGiftBlock,
		eBe_ActivateLightBlock
	}

	public enum eBlockShape
	{
		eBS_Cube,
		eBS_Pyramide,
		eBS_Sphere,
		eBS_Box,
		eBS_Cylinder,
		eBS_Other
	}
}
