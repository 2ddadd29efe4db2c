using UnityEngine;

public class ParticleAppearScript : MonoBehaviour {
	
	public float AppearTime = 0.5f;								// Time until the particle system reaches the target status
	public bool AffectEmission = true;							// Whether to increase the emission rate  from 0 to the defined emission rate
	public bool AffectSize = true;								// Whether to increase the startsize from 0 to the defined startsize
	public bool AffectLifeTime = true;							// Whether to increase the lifetime from 0.01 to the defined lifetime
	private float m_fTargetLifeTime;							// Lifetime to reach at the end
	private float m_fTargetSize;								// Size to reach at the end
	private float m_fTargetEmissiveRate;						// Emission rate to reach at the end
	private float m_fTime;										// Local timer
	private bool m_bFinished;									// Whether the effect has finished
	private ParticleSystem m_ParticleSystem;					// Reference to the particle system component
	
	/* Initilize local variables on creation of the game object */
	void Awake () {
		m_ParticleSystem = GetComponent<ParticleSystem> ();
		if(m_ParticleSystem == null) {
			return;
		}
		m_fTargetLifeTime = m_ParticleSystem.startLifetime;
		m_fTargetSize = m_ParticleSystem.startSize;
		m_fTargetEmissiveRate = m_ParticleSystem.emissionRate;
		m_fTime = 0;
		m_bFinished = false;
		Update();
	}
	
	/* Calculate current time and update the values of the particle system if necessary */
	void Update () {
		// Return if the effect has already finished
		if(m_bFinished || m_ParticleSystem == null) {
			return;
		}
		m_fTime += Time.deltaTime;
		
		// Check whether the effect has just finished
		if(m_fTime > AppearTime) {
			m_fTime = AppearTime;
			m_bFinished = true;
		}
		
		// Calculate current ratio and update values of the particle system
		float currentRatio = m_fTime/AppearTime;
		if(AffectLifeTime) {
			m_ParticleSystem.startLifetime = 0.01f + currentRatio*(m_fTargetLifeTime - 0.01f);
		}
		if(AffectSize) {
			m_ParticleSystem.startSize = currentRatio*m_fTargetSize;
		}
		if(AffectEmission) {
			m_ParticleSystem.emissionRate = currentRatio*m_fTargetEmissiveRate;
		}
	}
}
