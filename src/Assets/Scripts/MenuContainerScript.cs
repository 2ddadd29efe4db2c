/*
 * Keeps a set of menu screens keyed by MenuManScript.State and leaves only the current one active.
 * Awake hides the rest and turns on the fade object. Start finds the MenuManScript singleton,
 * creating the debug prefab if none exists, and reports that the scene has loaded. Goto switches
 * state and refreshes every screen.
 */
using UnityEngine;
using System;

public class MenuContainerScript : MonoBehaviour 
{
	[System.Serializable]
	public class GuiObject
	{
		public MenuManScript.State State;
		public GameObject Obj;
	}
	
	public GuiObject[] m_GuiObjects;
	
	public GameObject m_FadeObject;
	
	public GameObject m_DebugGameManPrefab;
	
	public MenuManScript.State DebugMenu;
	
	/// <summary>
	/// Begins at the enum's zero value, so before any Goto call HideInactive keeps the screens
	/// tagged with that value.
	/// </summary>
	private MenuManScript.State m_CurrentState;
	
	void Awake()
	{
		HideInactive();
		
		if (m_FadeObject != null)
		{
			m_FadeObject.SetActive(true);
		}
	}
	
	void Start() 
	{	
		MenuManScript gui = MenuManScript.Instance;
		if (!gui && m_DebugGameManPrefab)
		{
			Instantiate(m_DebugGameManPrefab, Vector3.zero, Quaternion.identity);
			gui = MenuManScript.Instance;
		}
		
		// Unknow means no override; any other value opens that menu directly for testing.
		if (DebugMenu != MenuManScript.State.Unknow)
		{
			gui.GuiSceneLoadedDebug(DebugMenu);
		}
		else
		{
			gui.GuiSceneLoaded();
		}
	}
	
	public void HideInactive()
	{
		foreach (var value in m_GuiObjects)
		{
			if (value.State != m_CurrentState)
			{
				value.Obj.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Screens that are leaving get Hide while still active and are deactivated afterwards.
	/// </summary>
	void UpdateAll()
	{		
		foreach (var value in m_GuiObjects)
		{
			if (value.State == m_CurrentState)
			{
				value.Obj.SetActive(true);
				
				BaseGuiScript gui = value.Obj.GetComponent(typeof(BaseGuiScript)) as BaseGuiScript;
				gui.Show();
			}
			else
			{
				BaseGuiScript gui = value.Obj.GetComponent(typeof(BaseGuiScript)) as BaseGuiScript;
				gui.Hide();
				value.Obj.SetActive(false);
			}
		}
		
		SoundManScript.GetInstance().UpdateSoundVolumes();
	}

	public void Goto(MenuManScript.State state)
	{
		m_CurrentState = state;
		UpdateAll();
	}
}
