/*
 * Runs the credits menu. It builds a scroll list from the Data/Credits text asset and scrolls it
 * automatically. GetStyle parses each line (tag&id&style&color&alignment&anchor&position) into
 * CreditsData. CreateStyle then clones the chosen item template, colors and aligns its text and
 * localizes it. The list is built on the first Show or by UpdateList. Update waits waitTime
 * seconds, scrolls through the list's 0 to 1 range at scrollSpeed per second and then jumps back
 * to the top.
 */
using System;
using UnityEngine;

public class GUICreditsMenuScript : BaseGuiScript
{
    public float  scrollSpeed = 0.02f;
	public float  waitTime = 2.0f;
	
	public UIButton m_BackBtn;
	
	public UIListItemContainer[] styles;
	public UIScrollList sList;
	
	private float waitTimer = 0.0f;
	
 	[HideInInspector]
	public bool wasAwake = false;
	
	public GUICreditsMenuScript()
	{
	}
	
	Color getColor(int ind)
	{
		// Unpacks a 0xRRGGBB integer: 16744448 (0xFF8000) gives red 255, green 128 and blue 0,
		// which is (1, 0.502, 0).
		return new Color(ind/(256*256)/255f, (ind%(256*256))/256/255f, ind%256/255f, 1);
	}
	 
	UIListItemContainer CreateStyle(CreditsData cData)
	{
		// A style index out of range falls back to template 0; cData is a struct copy, so the
		// caller's value does not change.
		if (cData.style<0 || cData.style >= styles.Length) cData.style = 0;
		
		UIListItemContainer cont = Instantiate(styles[cData.style]) as UIListItemContainer;
		
		if (cont==null) return null;
		
		// Start runs Switch at once and sets m_bStarted, so the font changes before the text is
		// styled and Unity's own later Start call does nothing.
		FontContentSwitcherScript[] fcsarr = cont.GetComponentsInChildren<FontContentSwitcherScript>();
		foreach (var fcs in fcsarr)
		{
			// do not know why, it must be started to be able to switch font
			fcs.Start();
		}
		
		SpriteText txt = cont.gameObject.GetComponentInChildren<SpriteText>();
		if (txt==null) return cont;
		
		txt.Color = getColor(cData.color);
		
		
		// Alignment and anchor use 0 for left, 1 for center and 2 for right; any other value means
		// center.
		switch (cData.alignment)
		{
			case 0: txt.SetAlignment(SpriteText.Alignment_Type.Left); break;
			case 1: txt.SetAlignment(SpriteText.Alignment_Type.Center); break;
			case 2: txt.SetAlignment(SpriteText.Alignment_Type.Right); break;
			default: txt.SetAlignment(SpriteText.Alignment_Type.Center); break;
		}
		
		switch (cData.anchor)
		{
			case 0: txt.SetAnchor(SpriteText.Anchor_Pos.Middle_Left); break;
			case 1: txt.SetAnchor(SpriteText.Anchor_Pos.Middle_Center); break;
			case 2: txt.SetAnchor(SpriteText.Anchor_Pos.Middle_Right); break;
			default: txt.SetAnchor(SpriteText.Anchor_Pos.Middle_Center); break;
		}
		
		AvalonLocalized aloc = cont.gameObject.GetComponentInChildren<AvalonLocalized>();
		if (aloc!=null)
		{
			aloc.tag = cData.tag;
			aloc.Localize();
		}
		
		return cont;
	}
	
	struct CreditsData
	{
		public int id;
		public int style;
		public int color;
		public int alignment;
		public int anchor;
		public int position;
		public string tag;
		
		public override string ToString()
		{
			return tag + "&" + id + "&" + style + "&" + color + "&" + alignment + "&" + anchor + "&" + position;
		}
	}
	
	/// <summary>
	/// Each of the first six fields must end with '&amp;'. If one does not, the scan runs past the
	/// string and the exception is caught, and the fields not yet read stay 0 or null.
	/// "title&amp;1&amp;2&amp;255&amp;1&amp;1&amp;5" gives tag "title", id 1, style 2, blue,
	/// center, middle-center, position 5.
	/// </summary>
	CreditsData GetStyle(string scod)
	{
		CreditsData cData = new CreditsData();
		
		int start = 0;
		int end = 0;
		
		string sbuf = string.Empty;
		
		try
		{
			// tag
			for (end=start; scod[end]!='&'; end++);
			cData.tag = scod.Substring(start, end-start);
			
			start = end + 1;
			for (end=start; scod[end]!='&'; end++);
			sbuf = scod.Substring(start, end-start);
			cData.id = string.IsNullOrEmpty(sbuf)?0:int.Parse(sbuf);
			
			start = end + 1;
			for (end=start; scod[end]!='&'; end++);
			sbuf = scod.Substring(start, end-start);
			cData.style = string.IsNullOrEmpty(sbuf)?0:int.Parse(sbuf);
			
			start = end + 1;
			for (end=start; scod[end]!='&'; end++);
			sbuf = scod.Substring(start, end-start);
			cData.color = string.IsNullOrEmpty(sbuf)?0:int.Parse(sbuf);
			
			start = end + 1;
			for (end=start; scod[end]!='&'; end++);
			sbuf = scod.Substring(start, end-start);
			cData.alignment = string.IsNullOrEmpty(sbuf)?0:int.Parse(sbuf);
			
			start = end + 1;
			for (end=start; scod[end]!='&'; end++);
			sbuf = scod.Substring(start, end-start);
			cData.anchor = string.IsNullOrEmpty(sbuf)?0:int.Parse(sbuf);
			
			// position, the last field may end with the line
			start = end + 1;
			// The position field ends at the end of the line or at another '&'.
			for (end=start; end<scod.Length && scod[end]!='&'; end++);
			sbuf = scod.Substring(start, end-start);
			cData.position = string.IsNullOrEmpty(sbuf)?0:int.Parse(sbuf);
		}
		catch(Exception e)
		{
			Debug.LogWarning("Exceprion credits format: " + e);
		}
		
		return cData;
	}
	
	private void MyAwake()
	{
		print("myAwake");
		
		TextAsset cFile = Resources.Load("Data/Credits", typeof(TextAsset)) as TextAsset;
		if (cFile!=null)
		{
			System.IO.Stream bStream = new System.IO.MemoryStream(cFile.bytes);
			System.IO.StreamReader reader = new System.IO.StreamReader(bStream);
			
			string s = reader.ReadLine();//get first line
			// Reading stops at the first empty line or at the end of the file.
			while (!string.IsNullOrEmpty(s))
			{
				IUIListObject obj = CreateStyle(GetStyle(s));  
				// Index is set to the current count before AddItem, so items keep the order of the
				// file.
				obj.Index= sList.Count;
				sList.AddItem(obj);
				s = reader.ReadLine();
			}
			
			reader.Close();
			bStream.Close();
		}
		
		sList.ScrollPosition = 0.0f;
		waitTimer = waitTime;
		
		wasAwake = true;
	}
	
	public void UpdateList()
	{
		sList.ClearList(true);
		MyAwake();
	}
	// Update is called once per frame
	void Update () 
	{
		if(Application.platform == RuntimePlatform.Android)
		{	
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				// Escape on Android acts like the back button; the return skips scrolling in this
				// frame.
				BackClick(new UIButton());
				return;
			}
		}
		if(waitTimer > 0)
		{
			waitTimer -= Time.deltaTime;
			if(waitTimer < 0)
				waitTimer = 0;
				
			return;
		}
		
		// With scrollSpeed 0.02, one pass through the list takes 50 seconds, followed by a
		// waitTime pause at the top.
		sList.ScrollPosition += Time.deltaTime * scrollSpeed;

		if(sList.ScrollPosition >= 1.0f)
		{
			waitTimer = waitTime;
			sList.ScrollPosition = 0.0f;
		}
	}

	public override void Show()
	{
		base.Show();
		
		AchieveManScript.Instance.SetAchive(AchieveManScript.EAchieve.Credits);
		
		// Only the first Show builds the list; later calls just rewind it and restart the wait.
		if(!wasAwake)
		{
			MyAwake();
		}
		else
		{
			sList.ScrollPosition = 0.0f;
			waitTimer = waitTime;
		}
	}
	
	void Start()
	{
		m_BackBtn.AddValueChangedDelegate(BackClick);	

		StartMusic();
	}
	
	void BackClick(IUIObject obj)
	{
		GameManScript.Instance.TemproraryLockInputUI();
		MenuManScript.Instance.Goto(MenuManScript.State.Settings);
	}
}
