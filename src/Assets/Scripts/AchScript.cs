/*
 * Runs one achievement banner through a fixed sequence of timed phases. It slides in from
 * m_OutScreenPos to m_InScreenPos, waits, scales up to m_PulseScale and back to 1, waits again,
 * then slides out. When it is fully out, it reports to its parent through ReportFinished and
 * destroys itself. The banner text is not passed in: it comes from a static string that SetText
 * fills before the banner object is created.
 */
using UnityEngine;

public class AchScript : MonoBehaviour 
{
	public float m_AppearingTime = 3.0f;
	public float m_WaitTime      = 1.0f;
	public float m_PulseInTime   = 2.0f;
	public float m_PulseOutTime  = 3.0f;
	public float m_WaitAgainTime = 1.0f;
	public float m_DisappearingTime = 3.0f;	
	public float m_PulseScale = 1.2f;

	public SpriteText m_Text;
	
	public Vector3 m_OutScreenPos;
	public Vector3 m_InScreenPos;

	private Vector3 m_v3CurrentPos = new Vector3(0,0,0);
	private Vector3 m_v3CurrentScale = new Vector3(0,0,0);
	
	
	/// <summary>
	/// Seconds spent in the current phase; every phase change resets it to zero, so each duration
	/// field is measured on its own.
	/// </summary>
	private float m_fNowTime;
	
	enum State
	{
		Hidden,
		Appearing,
		Wait1,
		PulseIn,
		PulseOut,
		Wait2,
		Disappearing
	}
	
	private State m_State;

	/// <summary>
	/// Shared by all banners, and Start copies whatever SetText stored last, so SetText has to run
	/// before the new banner's Start.
	/// </summary>
	static string str = "3 block in a row";

	public void Start () 
	{
		m_State = State.Appearing;
		m_fNowTime = 0;
		
		m_Text.Text = str;
		transform.localPosition = m_OutScreenPos;
		m_v3CurrentScale.x = m_v3CurrentScale.y = m_v3CurrentScale.z = 1;
		transform.localScale = m_v3CurrentScale;
		
		m_Text.UpdateCamera();
		
	}
	
	public static void SetText(string Text)
	{
		str = Text;
	}
	public void Update () 
	{
		m_fNowTime += Time.deltaTime;
		
		if (m_State == State.Appearing)
		{
			float appear = m_fNowTime / m_AppearingTime;
			// Clamping makes the last frame land exactly on the target position even when
			// deltaTime overshoots the phase length.
			if (appear > 1) appear = 1;
			
			m_v3CurrentPos = Vector3.Lerp(m_OutScreenPos, m_InScreenPos, appear);
			transform.localPosition = m_v3CurrentPos;
			
			if (appear >= 1)
			{
				m_State = State.Wait1;
				m_fNowTime = 0;
			}	
		}
		else if (m_State == State.Wait1)
		{
			if (m_fNowTime >= m_WaitTime)
			{
				m_State = State.PulseIn;
				m_fNowTime = 0;
			}
		}
		else if (m_State == State.PulseIn)
		{
			float pulseInFactor = m_fNowTime / m_PulseInTime;
			if (pulseInFactor > 1) pulseInFactor = 1;
			
			// Grows linearly from 1 to m_PulseScale; with scale 1.2 at factor 0.5 this gives 1 +
			// 0.2 * 0.5 = 1.1.
			float k = 1 + (m_PulseScale - 1) * pulseInFactor;
			
			m_v3CurrentScale.x = m_v3CurrentScale.y = m_v3CurrentScale.z = k;
			transform.localScale = m_v3CurrentScale;
			
			if (pulseInFactor >= 1)
			{
				m_State = State.PulseOut;
				m_fNowTime = 0;
			}			
		}
		else if (m_State == State.PulseOut)
		{
			float pulseOutFactor = m_fNowTime / m_PulseOutTime;
			if (pulseOutFactor > 1) pulseOutFactor = 1;
			
			// Mirror of the pulse-in formula, shrinking from m_PulseScale back to 1; factor 0.5
			// with scale 1.2 gives 1.2 - 0.1 = 1.1.
			float k = m_PulseScale - (m_PulseScale - 1) * pulseOutFactor;
			
			m_v3CurrentScale.x = m_v3CurrentScale.y = m_v3CurrentScale.z = k;
			transform.localScale = m_v3CurrentScale;	

			if (pulseOutFactor >= 1)
			{
				m_State = State.Wait2;
				m_fNowTime = 0;
			}
		}
		else if (m_State == State.Wait2)
		{
			if (m_fNowTime >= m_WaitAgainTime)
			{
				m_State = State.Disappearing;
				m_fNowTime = 0;
			}
		}
		else if (m_State == State.Disappearing)
		{	
			float appear = m_fNowTime / m_DisappearingTime;
			if (appear > 1) appear = 1;
		
			m_v3CurrentPos = Vector3.Lerp(m_InScreenPos,m_OutScreenPos, appear);
			transform.localPosition = m_v3CurrentPos;

			if (appear >= 1)
			{
				m_State = State.Hidden;
				m_fNowTime = 0;
				// DontRequireReceiver means a parent without ReportFinished is not an error, and
				// the banner is destroyed either way.
				transform.parent.SendMessage("ReportFinished",this.gameObject,SendMessageOptions.DontRequireReceiver);
				Destroy(gameObject);
				return;
			}
		}
	}
}
