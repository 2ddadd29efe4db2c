/*
 * Fire ball with a timed lifetime: throwing plays a sound, sets the velocity and starts the
 * m_ActiveTime countdown. When that runs out, Update hides the ball, stops its child emitter,
 * broadcasts Disable and spawns the self-destroy effect. It also schedules destruction after
 * m_DestroyingTime.
 */
using UnityEngine;

public class BallFireScript : BallScript {

	public GameObject m_ChildEffect= null;
	public GameObject m_SelfDestroyEffect= null;

	public float m_ActiveTime = 3;
	public float m_DestroyingTime = 1;

	float m_Timer= 0;
	
	/// <summary>
	/// eState_Input is the value m_eState holds by default until OnBallThrow switches it to flying.
	/// </summary>
	enum eState
	{
		eState_Input,
		eState_Flying,
		eState_Destroying
	};
	
	eState m_eState;

	protected void  OnBallThrow(Vector3 Velocity)
	{
		if (m_ThrowBallSound != null)
		{
			AudioSource.PlayClipAtPoint (m_ThrowBallSound , transform.position , SoundManScript.GetInstance().SfxVolume);
		}
		m_Timer = m_ActiveTime;
		m_DestroyPowered = true;		
		m_bBallThrown = true;		
		gameObject.rigidbody.WakeUp();
		gameObject.rigidbody.velocity = Velocity;
		m_eState = eState.eState_Flying;
	}

	void Start () 
	{
		AudioSource sfxSrc = GetComponent(typeof(AudioSource)) as AudioSource;
		if (sfxSrc) {
			sfxSrc.volume = SoundManScript.GetInstance().SfxVolume;
		}
	}

	void Update () 
	{
		// The flight countdown runs after the base class's per-frame logic.
		base.Update ();
		if ( m_eState == eState.eState_Flying)
		{
			m_Timer -= Time.deltaTime;
			if (m_Timer < 0)
			{				
				// Once in the Destroying state Update does no more work; the delayed Destroy call
				// alone ends the object.
				m_Timer = m_DestroyingTime;                                
				renderer.enabled = false;
				if (m_ChildEffect != null)
				{
					m_ChildEffect.particleEmitter.emit=false;
				}
				m_eState = eState.eState_Destroying; 
				gameObject.BroadcastMessage("Disable");
                if (m_SelfDestroyEffect != null)
                {
                    Instantiate(m_SelfDestroyEffect, transform.position, Quaternion.identity);
                }
                Destroy(gameObject, m_DestroyingTime);
			}
		}

	}
}
