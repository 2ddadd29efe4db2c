/*
 * Drives one spawned background object. A ball hit plays a first-hit or repeat-hit effect,
 * notifies the event and achievement managers, and reports to its manager. On a first hit the
 * parent object is destroyed at once. Otherwise its animation stops and it falls until it is below
 * y = -13. Separately, m_Duration counts down and destroys the parent when it runs out, reporting
 * a miss only if the object was not already falling.
 */
using UnityEngine;

public class BackObjectsScript : MonoBehaviour
{
	public BackObjectsListScript.Types m_Type;
	
	public GameObject m_DestroyPrefab;
	public GameObject m_DestroyAgainPrefab;
	
	public float m_Duration = 5f;
	public float m_fStartFallSpeed;
	public float m_fFallGravity = 9f;
	
	private float m_fTimer;
	
	private BackObjectsManScript m_Man;
	
	private bool m_bFallingDown;
	private float m_fFallTime;
	private float m_fFallStartY;
	private Vector3 m_v3CurrentFallingPos = new Vector3();
	
	
	void Start ()
	{
		// The countdown keeps running during a fall, so a long fall is cut short when time runs
		// out.
		m_fTimer = m_Duration;
		
		if(gameObject.audio)
        {
            gameObject.audio.volume = SoundManScript.GetInstance().SfxVolume;
        }
	}
	
	void OnVolumeChanged(){
		if(gameObject.audio)
        {
            gameObject.audio.volume = SoundManScript.GetInstance().SfxVolume;
        }
	}
	/// <summary>
	/// Pause mutes the sound, and OnVolumeChanged or OnResume restore the profile's SFX volume.
	/// </summary>
	void OnPause(){
		if(gameObject.audio)
        {
			gameObject.audio.volume = 0f;
        }
	}
	void OnResume(){
		if(gameObject.audio)
        {
            gameObject.audio.volume = SoundManScript.GetInstance().SfxVolume;
        }
	}
	
	void SetManager(BackObjectsManScript man)
	{
		m_Man = man;
	}
	
	void OnCollisionEnter(Collision info)
	{
		if(info.gameObject.CompareTag("Ball") || info.gameObject.CompareTag("BallAsBlock"))
		{
			// firstTime is true when the profile has no trophy state yet for this type.
			bool firstTime = !ProfileManScript.GetInstance().GetTrophyObjectState (m_Type);
			
			EventManScript.GetInstance().OnHitBackObject (m_Type, firstTime);
			AchieveManScript.Instance.OnHitBackObject();
			
			PlayDestroy (true, firstTime);
		}
	}
	
	void PlayDestroy(bool withEffect, bool firstTime)
	{
		if(withEffect)
		{
			GameObject effect = firstTime ? m_DestroyPrefab : m_DestroyAgainPrefab;
			if(effect != null)
			{
				Instantiate(effect, transform.position, transform.rotation);
			}
		}
		
		// m_Man is set only by the manager's SetManager broadcast, so without it no report is
		// made.
		if(m_Man)
			m_Man.RemoveMe (this, true, firstTime);
		
		if(firstTime)
		{
			Destroy(transform.parent.gameObject);
		}
		else
		{
			Animation a = transform.parent.gameObject.animation;
			if(a)
				a.enabled = false;
			
			m_bFallingDown = true;
			m_v3CurrentFallingPos = transform.parent.transform.position;
			m_fFallStartY = m_v3CurrentFallingPos.y;
		}
	}
	
	void Update ()
	{
		if(m_bFallingDown)
		{
			m_fFallTime += Time.deltaTime;
			// Uses y = y0 - v0·t - g·t²/2, so with y0 = 0, v0 = 0, g = 9 and t = 1, y is -4.5.
			m_v3CurrentFallingPos.y = m_fFallStartY - m_fStartFallSpeed * m_fFallTime - m_fFallGravity * m_fFallTime * m_fFallTime / 2f;
			transform.parent.position = m_v3CurrentFallingPos;
			
			if(m_v3CurrentFallingPos.y < -13f)
			{
				Destroy(transform.parent.gameObject);
			}
		}
		
		m_fTimer -= Time.deltaTime;
		if(m_fTimer < 0f)
		{
			// A falling object already reported its hit, so it is not reported again as a miss.
			if(m_Man && !m_bFallingDown)
				m_Man.RemoveMe (this, false, false);
			
			Destroy (transform.parent.gameObject);
		}
	}
}
