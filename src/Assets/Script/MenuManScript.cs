/*
 * Runs menu and scene transitions as a single persistent object, driven by requests to Goto or
 * GotoLoadingLevel. Update picks up each pending state: result states go straight to the menu
 * container, and all others start a fade-in with script_FadeEvent as its callback. When that
 * fade-in completes, the callback either switches the container in place and fades out, or starts
 * an async scene load. Update polls the load, feeds progress to the fade, then loads content.
 * m_bInFade and m_StateChanged gate new requests until the current transition settles.
 */
using UnityEngine;

public class MenuManScript : MonoBehaviour 
{
	public enum State
	{
		/// <summary>
		/// Default state, used only as the zero value.
		/// </summary>
		Unknow = 0,
		MainMenu,
		Credits,
		ThemeSelect,
		TrophyRoom,
		LevelSelect,
		
		LevelLoading,
		LevelComplete,
		GameOver,
		SkipLevel,

		Hud,
		
		Statistic,
		Settings,
	};

    [System.Serializable]
    public class StateToSceneLink
    {
        public State  State;
        public string Scene;
    };
    /// <summary>
    /// Maps a menu state to the scene that hosts it; lookups take the first matching entry.
    /// </summary>
    public StateToSceneLink[]     m_MenuLinks;
    
    public int m_FadeSkipFrames = 3;
    public float m_AfterLoadingWaitTime = 0.5f;
    
    public float m_LocalFadeInDuration;
    public float m_LocalFadeOutDuration;
    
    public float m_SceneFadeInMenuDuration;
    public float m_SceneFadeOutMenuDuration;
    
    public bool m_FadeFpsIndepended;

    /// <summary>
    /// The per-tutorial state machine is in m_State; m_StateChanged marks a request not yet picked
    /// up by Update.
    /// </summary>
    State m_CurrentState;
    State m_State;
    bool m_StateChanged;
    bool m_bInFade;
    bool m_bLocalFade;

    static private MenuManScript m_Instance = null;
    /// <summary>
    /// Looks up the object tagged MenuMan and caches it. Until one exists, every call searches
    /// again and returns null.
    /// </summary>
    static public MenuManScript Instance
    {
        get 
        {
            if(m_Instance == null)
            {
                GameObject go = GameObject.FindWithTag("MenuMan");
                if(go)
                {
                    m_Instance = (MenuManScript)go.GetComponent(typeof(MenuManScript));
                }
            }
            return m_Instance;
        }
    }
    
    /// <summary>
    /// True only while no fade is in progress.
    /// </summary>
    public bool CanGoto(State menuState)
    {
        return !m_bInFade;
    }
    
    /// <summary>
    /// Requests are dropped while a fade runs or while an earlier request is still pending, so the
    /// first request in a frame wins.
    /// </summary>
    public void Goto(State menuState)
    {
        if(m_bInFade || m_StateChanged)
            return;
        
        m_State = menuState;
        m_StateChanged = true;
    }
    
	/// <summary>
	/// Returns the FadeScript on the first active object tagged FadeControl, or null when none is
	/// active or it has no FadeScript.
	/// </summary>
	static public FadeScript GetFadeObject()
	{
        GameObject[] goFades = GameObject.FindGameObjectsWithTag("FadeControl");
        
        GameObject goFade = null;
        foreach(GameObject go in goFades)
        {
            if(go.activeInHierarchy)
            {
                goFade = go;
                break;
            }
        }
       
		if(goFade == null)
		{
			print("fadeObj not found");
			return null;
		}
		
		FadeScript fadeScript = (FadeScript)goFade.GetComponent(typeof(FadeScript));

		if(fadeScript == null)
		{
			print("fade script is null");
			return null;
		}
		return fadeScript;
	}
    
    private string m_CurrentSceneName = string.Empty;
    /// <summary>
    /// Returns the Scene of the first m_MenuLinks entry whose State equals m_State, or an empty
    /// string when no entry matches.
    /// </summary>
    private string GetSceneNameForState(State state)
    {
        for(int i = 0; i < m_MenuLinks.Length; ++i)
        {
            if(m_MenuLinks[i].State == m_State)
            {
                return m_MenuLinks[i].Scene;
            }
        }
        return string.Empty;
    }
    
    static private bool IsLevel(State state)
    {
        return state == State.Hud || state == State.LevelLoading;
    }
    
	// Use this for initialization
	public void Awake () 
    {
        DontDestroyOnLoad(transform.gameObject);
		// Starting directly in a scene whose name contains "level" puts the manager in the in-game
		// HUD state instead of the main menu.
		if(Application.loadedLevelName.Contains("level"))
			m_State = State.Hud;
		else
       		m_State = State.MainMenu;
        m_CurrentSceneName = GetSceneNameForState(m_State);
	}

    public void GuiSceneLoadedDebug(State state)
    {
        m_State = state;
        GuiSceneLoaded();
    }
    
    ContentSwitchManScript contentSwitcher;   
    public void GuiSceneLoaded()
    {
		// The switcher is taken from the prefab asset itself, so Update can later ask it to load
		// level or menu content.
		GameObject switcherPrefab = Resources.Load("ContentSwitcherPrefab") as GameObject;
		contentSwitcher = switcherPrefab.GetComponent<ContentSwitchManScript>();
		GetMenuContainer().Goto(m_State);
        
        FadeScript fs = MenuManScript.GetFadeObject();
        if(fs != null)
        {
            // A local fade uses the short out duration; after a scene load the scene duration is
            // used.
            fs.StartFadeOut( m_bLocalFade ? m_LocalFadeOutDuration : m_SceneFadeOutMenuDuration, !m_bLocalFade);
        }
    }    

    AsyncOperation loadingOp = null;
    FadeScript cachedFadeScript = null;
    void Update()
    {
		// While an async load runs, all state handling waits; Update only forwards progress to the
		// fade cached at load start.
		if(loadingOp != null)
        {
            if(loadingOp.isDone)
            {
                loadingOp = null;
                cachedFadeScript = null;
				if(contentSwitcher != null)
				{
					if(m_State == State.Hud)
					{
						contentSwitcher.LoadLevelContent(GameManScript.Instance.CurrentTheme);
					}
					else
					{
						contentSwitcher.LoadMenuContent();
					}
				}
				Resources.UnloadUnusedAssets();
            }
			else
			{
				cachedFadeScript.Progress = loadingOp.progress;
			}
			return;
        }
 
       if(m_StateChanged)
       {
            // Result screens skip the fade and go straight to the container. If no container
            // exists yet, m_StateChanged stays set and the switch is retried next frame.
            if(m_State == State.LevelComplete || m_State == State.SkipLevel || m_State == State.GameOver)
            {
                MenuContainerScript mcs = GetMenuContainer();
                if(!mcs)
                  return;
            
                m_StateChanged = false;
                mcs.Goto(m_State);
            }
            else
            {
                FadeScript fs = GetFadeObject();
                fs.FadeFunc = new FadeScript.FadeComplete(script_FadeEvent);
                
                // A level load with a pending level name always needs a new scene. Otherwise one
                // is needed only when the target scene differs from the current one.
                bool loadNewScene = MenuManScript.IsLevel(m_State) && m_LoadingLevelName.Length != 0;
                if(!loadNewScene)
                {
                    string sceneName = GetSceneNameForState(m_State);
                    if(sceneName != m_CurrentSceneName)
                    {
                        loadNewScene = true;
                    }
                }
                
                // Remembered so that GuiSceneLoaded and the fade callback know which fade
                // durations apply.
                m_bLocalFade = !loadNewScene;
                
                m_bInFade = true;
                m_StateChanged = false;
 
				if(loadNewScene)
				{
                	fs.StartFadeIn(m_SceneFadeInMenuDuration, true);
				}
				else
				{
					fs.StartFadeIn(m_LocalFadeInDuration, false);
				}
            }
      	}
    }
    
    MenuContainerScript GetMenuContainer()
    {
        GameObject goContainer = GameObject.FindWithTag("MenuContainer");
        if(goContainer == null)
        {
            return null;
        }

        MenuContainerScript mcs = (MenuContainerScript)goContainer.GetComponent(typeof(MenuContainerScript));

        if(mcs == null)
        {
            return null;
        }
        return mcs;
    }
    
    void StartLoadingLevel(string levelName)
    {
        // The load is polled in Update, which clears loadingOp once it is done.
        loadingOp = Application.LoadLevelAsync(levelName);
        FadeScript fade = MenuManScript.GetFadeObject();
        cachedFadeScript = fade;
        if(fade != null)
			fade.Progress = loadingOp.progress;
    }
    
    string m_LoadingLevelName = string.Empty;
    /// <summary>
    /// Fade callback. A completed fade-in either loads the pending level, swaps the menu in place,
    /// or loads another scene. A completed fade-out just ends the transition.
    /// </summary>
    void script_FadeEvent(bool fadeIn)
    {
        FadeScript fs = GetFadeObject();
        fs.FadeFunc = null;

        if(fadeIn)
        {
            m_bInFade = false;
            if(m_State == State.LevelLoading)
            {
                m_State = State.Hud;
                StartLoadingLevel(m_LoadingLevelName);
                // Clearing the name makes any later menu state count as a different scene. For
                // example, going to MainMenu after a level compares its linked scene with "" and
                // reloads.
                m_CurrentSceneName = string.Empty;
            }
            else
            {
                string sceneName = GetSceneNameForState(m_State);
                
                if(sceneName == m_CurrentSceneName)
                {
                    MenuContainerScript mcs = GetMenuContainer();
                    if(!mcs)
                        return;
        
                    mcs.Goto(m_State);
                    
                    FadeScript fxs = GetFadeObject();
                    // The same callback is re-armed so that the end of this fade-out clears
                    // m_bInFade.
                    fxs.FadeFunc = new FadeScript.FadeComplete(script_FadeEvent);                
                    fxs.StartFadeOut(m_LocalFadeOutDuration, false);
                    
                    m_bLocalFade = true;
                    
                    m_bInFade = true;
                }
                else
                {
                    m_CurrentSceneName = sceneName;
                    m_bLocalFade = false;
                    
                    StartLoadingLevel(sceneName);
                }
            }
        }
        else
        {
            m_bInFade = false;
        }        
    }
    
    public void GotoLoadingLevel(string LevelName)
    {
        m_LoadingLevelName = LevelName;
        Goto(State.LevelLoading);
    }
}
