// Stand-in for the EZ GUI asset's panels, transitions and screen placement (Above and Beyond Software), which cannot be had here.
using UnityEngine;

public static class UIPanelManager
{
	// SHOW_IN / HIDE_IN come from the studio's modified copy (not in stock EZ GUI); the game uses no other mode
	public enum SHOW_MODE { SHOW_IN, HIDE_IN }
}

[System.Serializable]
public class AnimParams
{
	public Vector3 vec, vec2;
}

[System.Serializable]
public class EZTransition
{
	public AnimParams[] animParams = { new AnimParams() };
}

// SHOW_IN runs transition 0 and HIDE_IN transition 1 (HudScript scales 0 as "in" and 1 as "out").
// Nothing is animated: a transition ends at the panel's next Update (at once if the panel is not active in the hierarchy).
public class UIPanelBase : MonoBehaviour
{
	public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);

	public EZTransition[] transitions = { new EZTransition(), new EZTransition() };
	TransitionCompleteDelegate m_TempDelegates;
	EZTransition m_Running;
	bool m_HideAtEnd;

	public EZTransition GetTransition(int index) { return transitions[index]; }
	public void AddTempTransitionDelegate(TransitionCompleteDelegate d) { m_TempDelegates += d; }

	public void StartTransition(UIPanelManager.SHOW_MODE mode)
	{
		if (m_Running != null) EndTransition();
		m_HideAtEnd = mode == UIPanelManager.SHOW_MODE.HIDE_IN;
		m_Running = transitions[m_HideAtEnd ? 1 : 0] ?? new EZTransition();
		if (!m_HideAtEnd) gameObject.SetActive(true);
		if (!gameObject.activeInHierarchy) EndTransition();
	}

	protected void Update()
	{
		if (m_Running != null) EndTransition();
	}

	void EndTransition()
	{
		EZTransition t = m_Running;
		m_Running = null;
		if (m_HideAtEnd) gameObject.SetActive(false);
		TransitionCompleteDelegate d = m_TempDelegates;
		m_TempDelegates = null;
		if (d != null) d(this, t);
	}
}

public class UIPanel : UIPanelBase { }

// screenPos: x, y in screen pixels from the bottom-left corner, z = distance in front of the camera.
public class EZScreenPlacement : MonoBehaviour
{
	public Vector3 screenPos;
	public int ResolutionFlag;

	// studio addition: scale of the screen width against the 320-px design width when the flag is set
	public static float GeResolutionCoef(int flag, int screenWidth)
	{
		return flag != 0 ? screenWidth / 320f : 1f;
	}

	public void PositionOnScreen()
	{
		Camera cam = Camera.main;
		if (!cam) return;
		Ray ray = cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0));
		Vector3 d = ray.direction, f = cam.transform.forward;
		float along = d.x * f.x + d.y * f.y + d.z * f.z;
		if (along <= 0) return;
		transform.position = cam.transform.position + d * (screenPos.z / along);
	}
}
