/*
 * Fades a backing sprite, and for long fades also a panda sprite and a progress bar, between
 * transparent and opaque. StartFadeIn or StartFadeOut reads the settings from MenuManScript,
 * resets the timer and runs one Update at once so the first alpha applies in the same frame. Each
 * later Update advances the time and sets alpha. When a fade ends, the state goes back to Inactive
 * and FadeFunc is told whether it was a fade-in.
 */
using UnityEngine;

public class FadeScript : MonoBehaviour {
	
	public SimpleSprite m_Back;
	
	public PackedSprite m_Panda;
	
	public UIProgressBar m_ProgressBar;
	
	public delegate void FadeComplete(bool fadeIn);
	public FadeComplete FadeFunc;
	
	/// <summary>
	/// Number of Updates a fade-out holds before its time starts to advance; each start replaces it
	/// with MenuManScript's value.
	/// </summary>
	private int m_SkipFrames = 3;
	private float m_fDuration;
	private float m_fTime;
	private bool m_isLong;
	private bool m_FpsIndepended = false;
	
	private enum State
	{
		Inactive,
		FadeIn,
		FadeOut
	}
	
	/// <summary>
	/// Counts the held frames of a fade-out; only StartFadeOut resets it.
	/// </summary>
	private int m_FrameIndex = 0;
	private State m_State = State.Inactive;
	private Color color = new Color();
	
		
	public void Start()
	{
	}
	
	public void StartFadeIn(float duration, bool isLong)
	{
		m_FpsIndepended = MenuManScript.Instance.m_FadeFpsIndepended;
		m_SkipFrames = MenuManScript.Instance.m_FadeSkipFrames;
		
		m_fDuration = duration;
		m_State = State.FadeIn;
		m_fTime = 0.0f;
		m_isLong = isLong;
				
		// Long fades show the panda and progress bar; short fades hide them, and Update leaves
		// them hidden because m_isLong is false.
		m_ProgressBar.gameObject.SetActive(isLong);
		m_Panda.gameObject.SetActive(isLong);
		m_ProgressBar.Value = 0;
		
		Update();
	}
	
	public float Progress
	{
		get {
		return m_ProgressBar.Value;
		}
		set {
			m_ProgressBar.Value = value;
		}
	}
	
	public void StartFadeOut(float duration, bool isLong)
	{
		m_FpsIndepended = MenuManScript.Instance.m_FadeFpsIndepended;
		m_SkipFrames = MenuManScript.Instance.m_FadeSkipFrames;
		
		m_fDuration = duration;
		m_State = State.FadeOut;
		m_fTime = 0.0f;
		m_FrameIndex = 0;
		
		if(isLong)
		{
			m_ProgressBar.gameObject.SetActive(true);
			m_Panda.gameObject.SetActive(true);			
			m_ProgressBar.Value = 1;
		}
		else
		{
			m_ProgressBar.gameObject.SetActive(false);
			m_Panda.gameObject.SetActive(false);			
		}
		
		m_isLong = isLong;
		
		Update();
	}
		
	void Update () 
	{
		//inactive
		if(m_State == State.Inactive)
			return;
		
		float fMinAlpha = 0;
		
		bool update = true;
		// During a fade-out the first m_SkipFrames Updates keep the time at zero, so the screen
		// stays near opaque while the next scene settles.
		if(m_State == State.FadeOut && m_SkipFrames > 0)
		{
			if(m_FrameIndex < m_SkipFrames)
			{
				m_FrameIndex++;
				update = false;
			}
			//show 2 pixels in alpha
			fMinAlpha = 2.0f/255;
		}
			
		
		if(update)
		{
			// Without fps independence each frame counts as 1/30 s, so a 1-second fade lasts 30
			// frames however fast the game runs.
			if(m_FpsIndepended)
				m_fTime += Time.deltaTime;
			else
				m_fTime += (1.0f/30.0f);		
		}
			
		// The first 30% of the duration maps to 0. With duration 1 and time 0.2, alpha stays at
		// its start value, then jumps to 0.3 at time 0.3.
		float fRelativeTime = m_fTime/m_fDuration;
		// start a little later
		if(fRelativeTime < 0.3f)
			fRelativeTime = 0;
		
		if(fRelativeTime > 1.0f)
			fRelativeTime = 1;

		// For a fade-out with the 2/255 floor, relative time 0 gives 253/255, 0.5 gives about
		// 0.496 and 1 gives 0.
		float fAlpha = m_State == State.FadeIn ? fRelativeTime : 1.0f - fMinAlpha - (1.0f - fMinAlpha)*fRelativeTime;
		
		color = m_Back.Color;
		color.a = fAlpha;
		m_Back.gameObject.SetActive(true);
		m_Back.Color = color;

		if(m_isLong)
		{	
			color = m_Panda.Color;
			color.a = fAlpha;
			m_Panda.gameObject.SetActive(true);
			m_Panda.Color = color;
		
			color = m_ProgressBar.Color;
			color.a = fAlpha;
			m_ProgressBar.gameObject.SetActive(true);
			m_ProgressBar.Color = color;
		}

		// The state becomes Inactive before FadeFunc runs, so a callback that starts a new fade is
		// not overwritten.
		if(fRelativeTime >= 1.0f)
		{
			if(m_State == State.FadeOut)
			{
				m_Back.gameObject.SetActive(false);
				m_Panda.gameObject.SetActive(false);
				m_ProgressBar.gameObject.SetActive(false);
			}
			
			
			bool fadeIn = (m_State == State.FadeIn);
			m_State = State.Inactive;
			
			if(FadeFunc != null)
				FadeFunc(fadeIn);
		}
	}
}
