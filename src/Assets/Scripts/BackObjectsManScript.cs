/*
 * Spawns one background object at a time after a random delay between m_StartTimeMin and
 * m_StartTimeMax, making it a child of this object and passing itself to it through a broadcast
 * SetManager message. The spawned object reports back through RemoveMe. A hit stops spawning and
 * records the hit type and icon on LevelScript. A miss restarts the timer with a new random wait.
 * With no ObjectPrefab, Start returns early and the state stays at its default, Inactive, so
 * nothing ever spawns.
 */
using System;
using UnityEngine;

public class BackObjectsManScript : MonoBehaviour
{
	public BackObjectsListScript.Types m_Type;
	
	public GameObject ObjectPrefab;
	public GameObject ObjectIconPrefab;
	public float m_StartTimeMin;
	public float m_StartTimeMax;
	public float m_WaitForNextTimeMin;
	public float m_WaitForNextTimeMax;
	
	private float m_fStartTime;
	private float m_fWaitForNextTime;
	
	private float m_Timer;
	
	enum State{
		Inactive,
		WaitForStart,
		Working,
		WaitForNext
	}
	private State m_State;
	
	/// <summary>
	/// A hit leaves the manager Inactive, which Update never leaves, so that hit ends spawning for
	/// the level.
	/// </summary>
	public void RemoveMe (BackObjectsScript backObj, bool hit, bool firstTime)
	{
		if (hit)
		{
			m_State = State.Inactive;
			
			LevelScript.Instance.BackObjectHitType = backObj.m_Type;
			LevelScript.Instance.BackObjectHitIconPrefab = ObjectIconPrefab;
		}
		else
		{
			m_State = State.WaitForNext;
			m_Timer = 0f;
			m_fWaitForNextTime = UnityEngine.Random.Range(m_WaitForNextTimeMin, m_WaitForNextTimeMax);
		}
	}
	
	
	void Start ()
	{
		if(ObjectPrefab == null)
			return;
		
		LevelScript.Instance.LevelHasBackObject = true;
		
		m_State = State.WaitForStart;
		m_Timer = 0f;
		m_fStartTime = UnityEngine.Random.Range(m_StartTimeMin, m_StartTimeMax);
	}
	
	void StartWorking()
	{
		m_State = State.Working;
		GameObject go = Instantiate (ObjectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		go.transform.parent = transform;
		// BroadcastMessage reaches SetManager on the new instance and all its descendants, and
		// DontRequireReceiver means no error if none defines it.
		go.BroadcastMessage ("SetManager", this, SendMessageOptions.DontRequireReceiver);
	}
	
	void Update ()
	{
		// Working and Inactive do nothing here, because Working ends only through RemoveMe. The
		// strict > means a 2s delay fires on the first frame after 2s have passed.
		if(m_State == State.WaitForStart)
		{
			m_Timer += Time.deltaTime;
			if(m_Timer > m_fStartTime)
			{
				StartWorking();
			}
		}
		else
		if(m_State == State.WaitForNext)
		{
			m_Timer += Time.deltaTime;
			if(m_Timer > m_fWaitForNextTime)
			{
				StartWorking();
			}
		}
	}
}
