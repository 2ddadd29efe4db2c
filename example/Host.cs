// The host's part of the game: feeds the commands of the README (taps, drags, keys, waits) to the stand-in engine
// and prints the screen. No game rule lives here.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class Host
{
	static readonly string[] s_ObjectTags = { "Block", "LightBlock", "Ball", "BallAsBlock", "BackObject" };
	readonly TextWriter m_Out;
	bool m_Quit;

	public Host(TextWriter output = null) { m_Out = output ?? Console.Out; }

	static string F(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }
	static float P(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// where a tap's finger goes down: a corner pixel over no game object (EZ GUI takes the tap itself)
	static Vector3 TapPoint { get { return new Vector3(1, Screen.height - 1, 0); } }

	// tap NAME: press and release over the first active button named NAME, then one frame
	public bool Tap(string name)
	{
		AutoSpriteControlBase button = FindActive<AutoSpriteControlBase>(name);
		if (button == null) { m_Out.WriteLine("no button " + name); return false; }
		Input.SetMouse(TapPoint, true);
		Engine.Frame();
		bool handled = button.Tap();
		Input.SetMouse(TapPoint, false);
		Engine.Frame();
		if (!handled) m_Out.WriteLine("button " + name + " did not respond (disabled or input locked)");
		return handled;
	}

	// drag X1 Y1 X2 Y2 SECONDS: touch down, move evenly over the frames, release
	public void Drag(float x1, float y1, float x2, float y2, float seconds)
	{
		int frames = Math.Max(1, (int)Math.Round(seconds * 60));
		Input.SetMouse(new Vector3(x1, y1, 0), true);
		Engine.Frame();
		for (int i = 1; i <= frames; i++)
		{
			float t = (float)i / frames;
			Input.SetMouse(new Vector3(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t, 0), true);
			Engine.Frame();
		}
		Input.SetMouse(new Vector3(x2, y2, 0), false);
		Engine.Frame();
	}

	// click X Y: touch down for one frame, up for one frame
	public void Click(float x, float y)
	{
		Input.SetMouse(new Vector3(x, y, 0), true);
		Engine.Frame();
		Input.SetMouse(new Vector3(x, y, 0), false);
		Engine.Frame();
	}

	// scroll NAME INDEX: a swipe of the active list NAME that ends with item INDEX snapped, then one frame
	public bool Scroll(string name, int index)
	{
		UIScrollList list = FindActive<UIScrollList>(name);
		if (list == null) { m_Out.WriteLine("no list " + name); return false; }
		bool ok = list.SnapTo(index);
		Engine.Frame();
		if (!ok) m_Out.WriteLine("list " + name + " did not snap to " + index);
		return ok;
	}

	// key escape: the Android back key held for one frame
	public void KeyEscape()
	{
		Input.SetKey(KeyCode.Escape, true);
		Engine.Frame();
		Input.SetKey(KeyCode.Escape, false);
		Engine.Frame();
	}

	// wait SECONDS: frames of 1/60 s
	public void Wait(float seconds) { Engine.Run(seconds); }

	// The menu state shown: the state of the current MenuContainerScript's active menu.
	// (MenuManScript keeps its state private; the container's menus are public and exactly one is shown.)
	public static string MenuState()
	{
		GameObject go = GameObject.FindWithTag("MenuContainer");
		MenuContainerScript mcs = go ? go.GetComponent<MenuContainerScript>() : null;
		if (mcs != null && mcs.m_GuiObjects != null)
			foreach (MenuContainerScript.GuiObject g in mcs.m_GuiObjects)
				if (g.Obj && g.Obj.activeInHierarchy) return g.State.ToString();
		return "none";
	}

	// screen: the renderer's stand-in
	public string ScreenText()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("== ").Append(MenuState()).Append(" scene ").Append(Application.loadedLevelName).Append('\n');
		foreach (GameObject go in Engine.AllObjects())
		{
			if (!go.activeInHierarchy) continue;
			SpriteText text = go.GetComponent<SpriteText>();
			if (text != null && text.IsVisible() && text.Color.a > 0) sb.Append("text ").Append(ShownName(go)).Append(": ").Append(text.Text.Replace("\n", " / ")).Append('\n');
			if (go.GetComponent<AutoSpriteControlBase>() != null) sb.Append("button ").Append(ShownName(go)).Append('\n');
			UIProgressBar bar = go.GetComponent<UIProgressBar>();
			if (bar != null && bar.Color.a > 0) sb.Append("bar ").Append(ShownName(go)).Append(": ").Append(F(bar.Value)).Append('\n');
			UIScrollList list = go.GetComponent<UIScrollList>();
			if (list != null) sb.Append("list ").Append(ShownName(go)).Append(" at ").Append(F(list.ScrollPosition)).Append('\n');
			if (Array.IndexOf(s_ObjectTags, go.tag) >= 0)
			{
				Vector3 p = go.transform.position;
				sb.Append("object ").Append(ShownName(go)).Append(' ').Append(go.tag).Append(" at ").Append(F(p.x)).Append(' ').Append(F(p.y)).Append(' ').Append(F(p.z)).Append('\n');
			}
		}
		return sb.ToString();
	}

	// an object's name as shown and tapped: without the "(Clone)" Instantiate adds
	public static string ShownName(GameObject go) { return go.name.Replace("(Clone)", ""); }

	// the first active T named name, else the first whose name is name_SUFFIX (a localized prefab: Play_English)
	static T FindActive<T>(string name) where T : Component
	{
		T prefixed = null;
		foreach (GameObject go in Engine.AllObjects())
		{
			if (!go.activeInHierarchy) continue;
			string shown = ShownName(go);
			bool exact = shown == name;
			if (!exact && (prefixed != null || !shown.StartsWith(name + "_"))) continue;
			T c = go.GetComponent<T>();
			if (c == null) continue;
			if (exact) return c;
			prefixed = c;
		}
		return prefixed;
	}

	// Runs one command line; unknown or malformed lines are reported and skipped.
	public void Execute(string line)
	{
		string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#")) return;
		try
		{
			switch (a[0])
			{
				case "tap": Tap(line.Trim().Substring(3).Trim()); return;
				case "drag": Drag(P(a[1]), P(a[2]), P(a[3]), P(a[4]), P(a[5])); return;
				case "click": Click(P(a[1]), P(a[2])); return;
				case "scroll": Scroll(a[1], int.Parse(a[2])); return;
				case "key":
					if (a[1] == "escape") { KeyEscape(); return; }
					break;
				case "wait": Wait(P(a[1])); return;
				case "screen": m_Out.Write(ScreenText()); return;
				case "quit": m_Quit = true; return;
			}
		}
		catch (IndexOutOfRangeException) { }
		catch (FormatException) { }
		m_Out.WriteLine("bad command: " + line.Trim());
	}

	// Runs commands one a line until quit or the end of the input.
	public void Run(TextReader input)
	{
		string line;
		while (!m_Quit && (line = input.ReadLine()) != null)
			Execute(line);
	}
}
