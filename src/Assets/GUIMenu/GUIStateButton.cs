/*
 * A toggle built from two buttons where only one is active at a time. Clicking the visible button
 * flips State, and the setter raises StateChanged on a real change and then swaps the visible
 * button.
 */
using UnityEngine;

public class GUIStateButton : MonoBehaviour {

    public UIButton TrueState;
    public UIButton FalseState;    
    
    public delegate void StateChangedDelegate(bool value);

    public StateChangedDelegate StateChanged;
    

    private bool m_bState;


    public void Refresh()
    {
        TrueState.gameObject.SetActive(m_bState);
        FalseState.gameObject.SetActive(!m_bState);
    }

    public bool State
    {
        get
        {
            return m_bState;
        }

        set
        {
            // StateChanged fires only when the value differs, but Refresh runs on every set, so
            // assigning the same value still resyncs which button is shown.
            if (m_bState != value)
            {
                m_bState = value;
                if (null != StateChanged)
                {
                    StateChanged(m_bState);
                }
            }
            Refresh();
        }
    }

    void Awake ()
    {
        m_bState = false;
	}
	
	// Use this for initialization
	void Start () {
        TrueState.AddValueChangedDelegate(TrueClick);
        FalseState.AddValueChangedDelegate(FalseClick);

        Refresh();
	}

    void FalseClick(IUIObject obj)
    {
        State = true;
    }

    void TrueClick(IUIObject obj)
    {
        State = false;
    }
	
}
