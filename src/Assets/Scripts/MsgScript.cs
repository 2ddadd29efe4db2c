/*
 * Animates a localized message through a timed sequence driven by Update. Show grows it from zero
 * to an enlarged scale while sliding by m_MovingOffset, then it waits, shrinks back to normal
 * size, stays idle, fades out and goes inactive. JumpUp is accepted only while idle; it moves the
 * message toward m_JumpOffset and then restarts the idle timer.
 */
using UnityEngine;

public class MsgScript : MonoBehaviour 
{
	enum State 
	{
		Inactive,
		Appearing,
		Waiting,
		Normalizing,
		Jumping,
		Idle,
		Hidding
	}
	
	public Vector3		m_MovingOffset;
	public Vector3		m_JumpOffset;

	public float		m_AppearingTime 	= 3.5f;
	public float		m_WaitingTime 		= 1.5f;	
	public float		m_NormalizingTime 	= 5.2f;	
	public float		m_JumpingTime 		= 0.1f;		
	public float		m_IdleTime 			= 1;
	public float		m_HiddingTime 		= 1.3f;
	public 	SpriteText	m_Text;
	public 	float		m_AppearMaxScale 	= 2.2f;
	
	/// <summary>
	/// Seconds spent in the current state; each transition resets it except the last one to
	/// Inactive, which Show resets instead.
	/// </summary>
	State m_State = State.Inactive;
	float m_fTime = 0;

	Vector3	m_v3Origin;	
	Vector3	m_v3Scale = new Vector3(0, 0, 0);
	Color	m_Color = new Color();
	
	public void Show(string Text)
	{
		m_Text.Text = AvalonLocalization.instance.GetString (Text);
		m_State = State.Appearing;

		// Keeps the text's color so the fade changes only its alpha.
		m_Color = m_Text.Color;

		m_v3Origin = transform.position;
		transform.localScale = Vector3.zero;
		m_fTime = 0;
	}
	
	public bool IsIdle()
	{
		return m_State == State.Idle;
	}
	
	public bool IsInactive()
	{
		return m_State == State.Inactive;
	}
	
	public void JumpUp()
	{
		if (m_State != State.Idle)
			return;
		
		m_State = State.Jumping;
		m_fTime = 0;
	}
	
	void Start () 
	{
	}
	
	void Update() 
	{
		if (m_State == State.Appearing) {
			m_fTime += Time.deltaTime;
			float t = m_fTime / m_AppearingTime;
			// The clamp lands the last frame exactly on the end pose: 3.6 s over 3.5 s would
			// otherwise scale past m_AppearMaxScale.
			if (t > 1.0f)
				t = 1.0f;
			
			Vector3 pos = Vector3.Lerp(m_v3Origin, m_v3Origin + m_MovingOffset, t);
			gameObject.transform.position = pos;
			
			float scale = m_AppearMaxScale * t;
			m_v3Scale.x = m_v3Scale.y = m_v3Scale.z = scale;
			gameObject.transform.localScale = m_v3Scale;
			
			if (t >= 1.0f) {
				m_State = State.Waiting;
				m_fTime = 0;
			}
		}
		else if (m_State == State.Waiting) {
			m_fTime += Time.deltaTime;
			if (m_fTime > m_WaitingTime) {
				m_fTime = 0;
				m_State = State.Normalizing;
			}
		}
		// These checks are plain ifs, so a state entered earlier in this frame also takes its
		// first step in the same frame.
		if (m_State == State.Normalizing) {
			m_fTime += Time.deltaTime;
			float t = m_fTime / m_NormalizingTime;
			if (t > 1.0f)
				t = 1.0f;
			
			// Scale falls linearly from m_AppearMaxScale to 1: with 2.2 and t = 0.5 it is 2.2 -
			// 1.2 * 0.5 = 1.6.
			float scale = m_AppearMaxScale - (m_AppearMaxScale - 1.0f) * t;
			m_v3Scale.x = m_v3Scale.y = m_v3Scale.z = scale;
			gameObject.transform.localScale = m_v3Scale;			
			if (t >= 1.0f) {
				m_State = State.Idle;
				m_fTime = 0;
			}
		}
		if (m_State == State.Jumping) {
			m_fTime += Time.deltaTime;
			float t = m_fTime / m_JumpingTime;
			if (t > 1.0f)
				t = 1.0f;
			
			// Starts from the resting point reached after appearing, not from the current
			// position.
			Vector3 pos = Vector3.Lerp(m_v3Origin + m_MovingOffset, m_v3Origin + m_JumpOffset, t);
			gameObject.transform.position = pos;
						
			if (t >= 1.0f) {
				m_State = State.Idle;
				m_fTime = 0;
			}
		}
		if (m_State == State.Idle) {
			m_fTime += Time.deltaTime;
			if (m_fTime > m_IdleTime) {
				m_fTime = 0;
				m_State = State.Hidding;
			}
		}
		if (m_State == State.Hidding) {
			m_fTime += Time.deltaTime;
			float t = m_fTime / m_HiddingTime;
			if (t > 1.0f)
				t = 1.0f;
			
			m_Color.a = 1.0f - t;
			m_Text.Color = m_Color;
			
			if (t >= 1.0f) {
				m_State = State.Inactive;
			}
		}
	}
	
}
