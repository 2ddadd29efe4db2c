/*
 * Plays one tutorial clip made of the TutorialActionScript components under this object. Execute
 * collects the actions, resolves their chained start times and blocks the HUD. Update then waits
 * m_StartTime before starting every action, and finishes once all report finished. A click skips
 * ahead to the next checkpoint, and a double click skips the whole clip. When the clip ends, the
 * table objects are restored from a clone taken at Start.
 */
using UnityEngine;

[AddComponentMenu("Avalon/Tutorial/ClipManager")]
public class TutorialClipManScript : MonoBehaviour 
{
	
	// Use this for initialization
	public void Awake ()
	{
		m_State = TutorialActionScript.State.NotExecuted;
	}
	
	/// <summary>
	/// An action with m_RunAfter starts after its predecessor ends, offset by its own m_StartTime.
	/// Example: A starts at 0 with duration 2, and B runs after A with start 1, so B becomes 3.
	/// Each pass finalizes actions whose predecessor is final, up to actions.Length passes. Chains
	/// that never reach a final action, such as cycles, are reported.
	/// </summary>
	void SetupStartTimes ()
	{
		bool weHaveAnyNotFinalAction = true;
		for(int k = 0; k < actions.Length && weHaveAnyNotFinalAction; k++)
		{
			weHaveAnyNotFinalAction = false;
			foreach(TutorialActionScript action in actions)
			{
				if(action.m_RunAfter == null)
				{
					action.m_Final = true;
				}
				else if (!action.m_Final && action.m_RunAfter.m_Final)
				{
					action.m_StartTime += action.m_RunAfter.m_StartTime + action.m_RunAfter.m_Duration;
					print("recalc start time for action: " + action.gameObject.name 
							+ ", startTime = " + action.m_StartTime);
					action.m_Final = true;
				}
				
				if(!action.m_Final)
				{
					weHaveAnyNotFinalAction = true;
				}
			}
		}
		
		if(weHaveAnyNotFinalAction)
		{
			foreach(TutorialActionScript action in actions)
			{
				if(!action.m_Final)
				{
					print("Error: couldn't calculate start time for action: " + action.gameObject.name);
				}
			}
		}
	}
	
	public void Start()
	{
		if(OnTableObjects != null)
		{
			// An inactive copy of the untouched table, swapped in by PostFinish once the clip
			// ends.
			m_TableObjectsClone = Instantiate(OnTableObjects) as GameObject;
			m_TableObjectsClone.SetActive(false);
		}
	}
	
	public bool Execute(bool forced)
	{
		if(GameManScript.Instance.InTrophyLevel())
			return false;
		
		int theme = GameManScript.Instance.CurrentTheme;
		int level = GameManScript.Instance.CurrentLevel;
	
		// Runs when forced, or when this theme and level have not shown their tutorial before.
		// Marking it as shown right away means an interrupted clip is not replayed.
		if(forced || !ProfileManScript.GetInstance().IsTutorialShown(theme, level))
		{
			actions = gameObject.GetComponentsInChildren(typeof(TutorialActionScript));
			m_Time = 0;
			m_State = TutorialActionScript.State.NotStarted;
			ProfileManScript.GetInstance().MarkTutorialShow(theme, level, true);
		
			SetupStartTimes();
		
			LevelScript.Instance.SetHudBlock(true);
			
			return true;
		}
		return false;
	}
	
	void PostFinish()
	{
		//Cleanup table
		if(m_TableObjectsClone != null && OnTableObjects != null)
		{
			Destroy(OnTableObjects);
			
			m_TableObjectsClone.SetActive(true);
			OnTableObjects = m_TableObjectsClone;
			m_TableObjectsClone = null;
		}
		
		LevelScript.Instance.SetHudBlock(false);
	}
	
	public bool IsFinished
	{
		get { return  m_State == TutorialActionScript.State.Finished; }
	}
	
	public void SkipOne()
	{
		int counter = 0;
		int maxCounter = 5000;
		// Advances simulated time in 0.1 s steps until an action reports a checkpoint or the clip
		// finishes. It stops after at most 5000 steps, or 500 s.
		for(bool checkPoint = false; checkPoint == false && counter < maxCounter; ++counter)
		{
			float dt = 0.1f;
			
			foreach(TutorialActionScript action in actions)
			{
				if(action != null)
				{
					if(action.UpdateDeltaTime(dt))
					{
						checkPoint = true;
					}
				}
			}
			
			InternalUpdate(dt);
			
			if(IsFinished)
				checkPoint = true;
		}
	}
	
	public void Skip()
	{
		m_State = TutorialActionScript.State.Finished;
		foreach(TutorialActionScript action in actions)
		{
			action.Skip();
		}
		
		PostFinish();
	}
	
	private void OnDblClick()
	{
		Skip();
	}
	
	private void InternalUpdate(float dt)
	{
		m_Time += dt;
		// The clip clock first counts the initial delay, then restarts at zero when all actions
		// begin.
		if(m_State == TutorialActionScript.State.NotStarted && m_Time >= m_StartTime )
		{
			m_State = TutorialActionScript.State.Started;
			m_Time = 0;
			foreach(TutorialActionScript action in actions)
			{
				action.Execute();
			}
		}
		
		if(m_State == TutorialActionScript.State.Started )
		{
			bool anyNotFinished = false;
			foreach(TutorialActionScript action in actions)
			{
				if(!action.IsFinished())
				{
					anyNotFinished = true;
					break;
				}
			}
			if(!anyNotFinished)
			{
				m_State = TutorialActionScript.State.Finished;
				PostFinish();
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( m_State == TutorialActionScript.State.NotExecuted ||
		    m_State == TutorialActionScript.State.Finished )
		{
			return;
		}
		
		bool weHandleClick = false;
		if(Input.GetMouseButtonDown(0))
		{
			if(m_bWasClick)
			{	
				// A second click within m_DblClickTime skips the whole clip; a slower second click
				// counts as a new first click.
				if(Time.realtimeSinceStartup - m_fLastClickTime < m_DblClickTime)
				{
					OnDblClick();
					weHandleClick = true;
					m_bWasClick = false;
				}
			
				m_fLastClickTime = Time.realtimeSinceStartup;
				
			}
			else
			{
				m_bWasClick = true;
				m_fLastClickTime = Time.realtimeSinceStartup;
			}
			
			// Every click except the one that completes a double click advances to the next
			// checkpoint.
			if(!weHandleClick)
			{
				SkipOne();
			}
		}
		
		InternalUpdate(Time.deltaTime);
	}
	
	public GameObject OnTableObjects;
	public float m_StartTime = 1.5f;
	public float m_DblClickTime = 0.5f;
	
	bool m_bWasClick = false;
	float m_fLastClickTime = 0.0f;
	
	Component[] actions;
	float m_Time;
	TutorialActionScript.State m_State;
	GameObject m_TableObjectsClone;
}
