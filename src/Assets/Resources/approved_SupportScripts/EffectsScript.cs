/*
 * Hides every entry in m_ParticleSystems, then shows each one once its start time passes and hides
 * it again after its end time. Times are measured from Start. When all entries have ended, it
 * destroys this object after 0.1 seconds.
 */
using UnityEngine;

public class EffectsScript : MonoBehaviour 
{
	enum eState
	{
		eState_NotStarted,
		eState_Started,
		eState_Ended
	}

	public GameObject[] m_ParticleSystems;
	public float[] m_StartTime;
	public float[] m_EndTime;
	
	eState[] m_eState;
	
	float m_fStartTime;

	void Start () 
	{
		m_eState = new eState[m_ParticleSystems.Length];
		
		for(int i = 0; i < m_ParticleSystems.Length; i++)
		{
			m_eState[i] = eState.eState_NotStarted;
			m_ParticleSystems[i].SetActive(false);
		}
		
		m_fStartTime = Time.time;
		
		// Runs one pass at once, so a negative start time shows its system in the first frame.
		Update();
	}
	
	void Update () 
	{
		bool bRunning = false;
	
		float elapsedTime = Time.time - m_fStartTime;

		for(int i = 0; i < m_ParticleSystems.Length; i++)
		{
			if(m_eState[i] == eState.eState_NotStarted 
				         && 
				         elapsedTime > m_StartTime[i])
			{
				m_eState[i] = eState.eState_Started;
				m_ParticleSystems[i].SetActive(true);
			}
			else if(m_eState[i] == eState.eState_Started 
				         && 
					 elapsedTime > m_EndTime[i])
			{
				m_eState[i] = eState.eState_Ended;
				m_ParticleSystems[i].SetActive(false);
			}
			
			if(m_eState[i] != eState.eState_Ended)
			{
				bRunning = true;
			}
		}
	
		if(!bRunning)
		{
			GameObject.Destroy(this.gameObject, 0.1f);
		}
	}
}
