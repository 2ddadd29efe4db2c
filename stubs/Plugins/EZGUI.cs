// Stand-in for the EZ GUI asset (Above and Beyond Software), which cannot be had here: sprites, controls, text.
using System;
using System.Reflection;
using UnityEngine;

public delegate void EZValueChangedDelegate(IUIObject obj);

public interface IUIObject
{
	GameObject gameObject { get; }
	string name { get; }
}

public interface IUIListObject : IUIObject
{
	int Index { get; set; }
}

public interface IUseCamera
{
	Camera RenderCamera { get; set; }
	void SetCamera(Camera c);
}

// Real EZ GUI: a MonoBehaviour singleton; here only the input lock the game sets.
public static class UIManager
{
	public static bool blockInput;
}

// No mesh or texture exists here: width/height are the sprite's size, the UV calls have nothing to do.
public class SpriteRoot : MonoBehaviour, IUseCamera
{
	public float width, height;
	public bool pixelPerfect, autoResize;
	public Color color = Color.white;
	public Camera renderCamera;

	public Color Color { get { return color; } set { color = value; } }
	public Camera RenderCamera { get { return renderCamera; } set { SetCamera(value); } }
	public void SetCamera(Camera c) { renderCamera = c ? c : Camera.main; }
	public void SetCamera() { SetCamera(renderCamera); }
	public void CalcSize() { }
	public void CalcPixelToUV() { }
	public void UpdateUVs() { }
}

public class SimpleSprite : SpriteRoot { }

// No frames are drawn here, so nothing reads a packed sprite's animation state.
public class PackedSprite : SpriteRoot
{
	public void PlayAnim(int index, int frame) { }
	public void PlayAnim(string name) { }
	public void PauseAnim() { }
}

// An animation "plays" for animLength seconds of game time, then the completion delegate runs.
public class SuperSprite : MonoBehaviour
{
	public delegate void AnimCompleteDelegate(SuperSprite sprite);
	public float animLength = 0.5f;
	AnimCompleteDelegate m_Complete;
	bool m_Playing;
	float m_Elapsed;

	public string AnimName { get; private set; }

	public void PlayAnim(int index) { PlayAnim(null); }
	public void PlayAnim(string name) { AnimName = name; m_Playing = true; m_Elapsed = 0; }
	public void StopAnim() { m_Playing = false; }
	public void SetAnimCompleteDelegate(AnimCompleteDelegate d) { m_Complete = d; }
	protected void Update()
	{
		if (!m_Playing || (m_Elapsed += Time.deltaTime) < animLength) return;
		m_Playing = false;
		if (m_Complete != null) m_Complete(this);
	}
}

// Common base of the tappable controls (as in EZ GUI).
public class AutoSpriteControlBase : SpriteRoot, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	bool m_Enabled = true;
	EZValueChangedDelegate m_Changed;

	public bool controlIsEnabled { get { return m_Enabled; } set { m_Enabled = value; } }
	public void AddValueChangedDelegate(EZValueChangedDelegate d) { m_Changed += d; }
	public void RemoveValueChangedDelegate(EZValueChangedDelegate d) { m_Changed -= d; }
	public void UpdateCollider() { }

	// Host API: a finger's press+release over the control.
	public bool Tap()
	{
		if (!m_Enabled || UIManager.blockInput || !gameObject || !gameObject.activeInHierarchy) return false;
		OnTapped();
		if (m_Changed != null) m_Changed(this);
		if (scriptWithMethodToInvoke && !string.IsNullOrEmpty(methodToInvoke))
			InvokeMethod(scriptWithMethodToInvoke, methodToInvoke);
		return true;
	}

	protected virtual void OnTapped() { }

	static void InvokeMethod(MonoBehaviour target, string method)
	{
		const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(method, flags, null, Type.EmptyTypes, null);
			if (m != null) { m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null); return; }
		}
		Debug.LogWarning("UIButton: " + target.GetType().Name + " has no method " + method);
	}
}

public class UIButton : AutoSpriteControlBase { }

public class UIStateToggleBtn : AutoSpriteControlBase
{
	public string[] states = { "On", "Off" };
	int m_State;

	public string StateName { get { return states.Length > 0 ? states[m_State] : null; } }
	public int GetStateIndex(string s) { return Array.IndexOf(states, s); }
	// a tap moves to the next state before the delegates run
	protected override void OnTapped() { m_State = states.Length > 0 ? (m_State + 1) % states.Length : 0; }
}

public class UIProgressBar : SpriteRoot
{
	float m_Value;
	public float Value { get { return m_Value; } set { m_Value = value < 0 ? 0 : value > 1 ? 1 : value; } }
}

public class SpriteText : MonoBehaviour, IUseCamera
{
	public enum Alignment_Type { Left, Center, Right }
	public enum Anchor_Pos { Middle_Left, Middle_Center, Middle_Right }

	public TextAsset font;
	public float maxWidth;
	public float characterSize = 1;
	public Alignment_Type alignment = Alignment_Type.Left;
	public Anchor_Pos anchor;
	public string text = "";
	public Color color = Color.white;
	public Camera renderCamera;

	public string Text { get { return text; } set { text = value ?? ""; } }
	public Color Color { get { return color; } set { color = value; } }
	public Camera RenderCamera { get { return renderCamera; } set { SetCamera(value); } }
	public void SetCamera(Camera c) { renderCamera = c ? c : Camera.main; }
	public void UpdateCamera() { SetCamera(renderCamera); }
	public void SetAlignment(Alignment_Type a) { alignment = a; }
	public void SetAnchor(Anchor_Pos a) { anchor = a; }
	public void SetCharacterSize(float s) { characterSize = s; }
	public void SetFont(TextAsset newFont, Material fontMat) { font = newFont; }
	// Host API: what a screen print shows (no renderer here, so: active in the hierarchy)
	public bool IsVisible() { return gameObject && gameObject.activeInHierarchy; }
}
