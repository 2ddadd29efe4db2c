/*
 * Base class for timed tutorial steps. Execute arms a step. UpdateDeltaTime waits past
 * m_StartTime, then calls Started, passes Tick the elapsed time clamped to m_Duration, and calls
 * Finished once.
 */
using UnityEngine;

abstract public class TutorialActionScript : MonoBehaviour 
{
	public float m_StartTime = 0;
	public float m_Duration;
	public TutorialActionScript m_RunAfter;
	[HideInInspector]
	public bool m_Final = false;
	public bool CheckPoint = false;
	
	public enum State
	{
		NotExecuted = 0,
		NotStarted,
		Started,
		Finished
	}
	
	[HideInInspector]
	public State m_State;
	
	void Awake()
	{
		m_State = State.NotExecuted;
		Initialized();
	}
	
	public void Execute()
	{
		m_State = State.NotStarted;
		m_Time = 0.0f;
	}
	
	public bool IsFinished()
	{
		return m_State == State.Finished;
	}
	
	public bool UpdateDeltaTime(float dt)
	{	
		if(m_State == State.Finished || m_State == State.NotExecuted)
		{
			return false;
		}
		
		bool bCheckPointDiscovered = false;
		
		m_Time += dt;
		if( m_State == State.NotStarted )
		{
			if(m_Time < m_StartTime)
			{
				return false;
			}
			
			if(CheckPoint)
			{
				bCheckPointDiscovered = true;
			}
		
			m_State = State.Started;
			// Time restarts at zero here, so any time past m_StartTime is dropped and Tick
			// receives 0 on this frame.
			m_Time = 0.0f;
			Started();
		}
		
		if(m_Time > m_Duration)
		{
			m_Time = m_Duration;
			m_State = State.Finished;
		}
		
		Tick(m_Time);
		
		if( m_State == State.Finished )
		{
			Finished();
		}

		// True only on the frame a step marked CheckPoint starts.
		return bCheckPointDiscovered;
	}
	
	void Update()
	{			
		UpdateDeltaTime(Time.deltaTime);
	}
	
	virtual public void Skip()
	{
		// Marks the step done without calling Tick or Finished.
		m_State = State.Finished;
	}
	
	virtual public void Initialized(){}
	virtual public void Started(){}
	virtual public void Tick(float time){}	
	virtual public void Finished(){}
	
	float m_Time;
}
