/*
 * Runs the theme selection menu. Show fills the scroll list with one item per theme, up to the
 * smaller of the theme count and the prefab array length, then adds a gift item and wires the
 * button delegates. If the profile flags a newly unlocked theme, Show also starts a timed reveal,
 * which Update steps through Preparing, Moving and Opening. Update also shifts the background with
 * the scroll position and enters a theme that a finished purchase has queued. Clicking a locked
 * theme opens a help panel showing the stars still needed and the purchase prices, and Hide
 * removes the button delegates that Show added.
 */
using UnityEngine;

public class GUIThemeSelectMenuScript : BaseGuiScript
{	
	public UIScrollList m_List;
	public GameObject[] m_ThemeItems;
	public UIButton m_Back;
	public UIButton m_TrophyRoom;
	public UIButton m_Stats;
	public GameObject m_Templates;
	public GameObject m_Background;
	public float m_BackgroundMinX;
	public float m_BackgroundMaxX;
	public AudioSource m_ThemeOpenedClick;
	public AudioSource m_ThemeClosedClick;
	public SpriteText m_StarsValue;
	public string GiftUrl;
	public Vector3 m_Offset;
	
	public GameObject m_HelpPanel;
	public SpriteText m_HelpPanelNeedStarsValue;
	public SpriteText[] m_HelpPanelThemeTexts;
	public GameObject m_HelpBuyPanel;
	public UIButton m_HelpPanelBuyOneBtn;
	public UIButton m_HelpPanelBuyManyBtn;
	public UIButton m_HelpPanelCloseBtn;
	public SpriteText m_HelpPanelBuyOnePriceValue;
	public SpriteText m_HelpPanelBuyManyPriceValue;

	public float NewThemePreparingTime = 2.0f;
	public float NewThemeMovingTime = 2.0f;
	public float NewThemeOpeningTime = 1.0f;
	/// <summary>
	/// Index of the theme being revealed, or -1 when no reveal is pending.
	/// </summary>
	private int newThemeShowingIndex = -1;

	private int selectedTheme;
	enum ShowingNewThemeState
	{
		Inactive,
		Preparing,
		Moving,
		Opening
	}

	private ShowingNewThemeState showingNewThemeState;
	private float timer;

	private bool newThemeOpened;
	/// <summary>
	/// Theme queued by a successful purchase callback and entered on the next Update; -1 means
	/// nothing is queued.
	/// </summary>
	private int needToEnterTheme = -1;
		
	void Update()
	{
		// The Android Escape key acts as the back button; BackBtnClick ignores its argument, so a
		// fresh UIButton is enough.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
		{
			BackBtnClick(new UIButton());
		}
		else
		{
			if (m_Background != null && m_List != null)
			{
				// Parallax: a ScrollPosition of 0 puts the background at MaxX and 1 puts it at
				// MinX. With Min -2 and Max 2, the range is 4, so position 0.25 gives x = 2 - 1 =
				// 1.
				float range = m_BackgroundMaxX - m_BackgroundMinX;
				float x = m_BackgroundMaxX - m_List.ScrollPosition * range;
				Vector3 backgroundPos = m_Background.transform.localPosition;
				backgroundPos.x = x;
				m_Background.transform.localPosition = backgroundPos;
			}
	
			// Preparing waits NewThemePreparingTime, then scrolls to the new item over
			// NewThemeMovingTime.
			if (showingNewThemeState == ShowingNewThemeState.Preparing)
			{
				timer -= Time.deltaTime;
				if (timer < 0.0f)
				{
					timer = NewThemeMovingTime;
					showingNewThemeState = ShowingNewThemeState.Moving;
	
					m_List.ScrollToItem(newThemeShowingIndex, NewThemeMovingTime);
				}
			}
			else if (showingNewThemeState == ShowingNewThemeState.Moving)
			{
				timer -= Time.deltaTime;
				if (timer < 0.0f)
				{
					// If the theme is still closed when the scroll ends, the Opening step is
					// skipped and the item stays drawn closed.
					if (ProfileManScript.GetInstance().GetThemeStatus(newThemeShowingIndex) == ProfileManScript.ThemeStatus.Closed)
					{
						timer = 0.0f;
						showingNewThemeState = ShowingNewThemeState.Inactive;
					}
					else
					{
						timer = NewThemeOpeningTime;
						showingNewThemeState = ShowingNewThemeState.Opening;
					}
				}
			}
			else if (showingNewThemeState == ShowingNewThemeState.Opening)
			{
				timer -= Time.deltaTime;
				if (timer < 0.0f)
				{
					timer = 0.0f;
					showingNewThemeState = ShowingNewThemeState.Inactive;
				}
				// The factor falls from 1 to 0 over NewThemeOpeningTime; with 1.0 s total and 0.25
				// s left it is 0.25. On the last frame the timer is clamped to 0, so the item ends
				// fully open.
				float factor = timer / NewThemeOpeningTime;
				GameObject newThemeItem = m_List.GetItem(newThemeShowingIndex).gameObject;
				GUIThemeItemScript themeItemScript = newThemeItem.GetComponent<GUIThemeItemScript>();
				themeItemScript.SetClosedFactor(factor);
			}
			
			// Consumes the theme queued by OnBuyOneThemeComplete or OnBuyAllThemesComplete.
			if (needToEnterTheme != -1)
			{
				GameManScript.Instance.EnterTheme(needToEnterTheme);
				needToEnterTheme = -1;
			}
		}
		
	}

	void ShowHelpScreen(int themeIndex, int numStarsToOpen)
	{
		// Kept for the buy buttons and the purchase callbacks.
		selectedTheme = themeIndex;
		SetMainControlsActive(false);
		m_HelpPanel.SetActive(true);
		
		
		InAppManagerScript iam = InAppManagerScript.Instance;
		// Without an in-app manager, the panel is shown but its texts and prices are not updated.
		if (!iam) return;
		
		print ("Show help on theme: " + themeIndex);
		print ("needStars: " + numStarsToOpen);
		
		m_HelpPanelNeedStarsValue.Text = numStarsToOpen.ToString();
		// Only the text whose index matches themeIndex stays active.
		for(int i = 0; i < m_HelpPanelThemeTexts.Length; i++)
		{
			if(m_HelpPanelThemeTexts[i] != null)
			{
				m_HelpPanelThemeTexts[i].gameObject.SetActive(i == themeIndex);
				m_TrophyRoom.gameObject.SetActive(false);
			}
		}
		
		// When payments are unavailable, the buy section is hidden and only the star requirement
		// is shown.
		if(!iam.CanMakePayments)
		{
			print("can't make payments");
			m_HelpBuyPanel.SetActive(false);
			return;
		}
		print("can make payments");
		m_HelpBuyPanel.SetActive(true);
		m_TrophyRoom.gameObject.SetActive(false);
		
		m_HelpPanelBuyOnePriceValue.Text   = iam.GetPriceForBuyTheme( themeIndex );
		m_HelpPanelBuyManyPriceValue.Text  = iam.GetPriceForBuyAllThemes();
		
		// Empty price strings are replaced with fixed fallback labels.
		if(m_HelpPanelBuyOnePriceValue.Text == string.Empty)
			m_HelpPanelBuyOnePriceValue.Text = "1$";

		if(m_HelpPanelBuyManyPriceValue.Text == string.Empty)
			m_HelpPanelBuyManyPriceValue.Text = "2$";
		

	}

	/// <summary>
	/// Locks the list, Back and Trophy Room while the help panel is open; CloseBtnClick turns them
	/// back on.
	/// </summary>
	void SetMainControlsActive(bool value)
	{
		m_List.controlIsEnabled = value;
		m_Back.controlIsEnabled = value;
		m_TrophyRoom.controlIsEnabled = value;
	}

	void Start()
	{
	}
	
	public override void Hide()
	{
		m_List.ClearList(true);
		m_Back.RemoveValueChangedDelegate(BackBtnClick);
		m_TrophyRoom.RemoveValueChangedDelegate(TrophyRoomClick);
		m_Stats.RemoveValueChangedDelegate(StatsClick);
		m_HelpPanelCloseBtn.RemoveValueChangedDelegate(CloseBtnClick);
		m_HelpPanelBuyOneBtn.RemoveValueChangedDelegate(BuyOneBtnClick);
		m_HelpPanelBuyManyBtn.RemoveValueChangedDelegate(BuyManyBtnClick);
	}
	
	/// <summary>
	/// Runs Start on each FontContentSwitcherScript right away, adds the object to the list, and
	/// returns its container. It returns null if instantiation yields null.
	/// </summary>
	UIListItemContainer CreateItem(GameObject prefab)
	{
		GameObject obj = (GameObject)Instantiate(prefab);
		if (obj == null) return null;
		FontContentSwitcherScript[] switchers = obj.GetComponentsInChildren<FontContentSwitcherScript>();
		foreach (FontContentSwitcherScript switcher in switchers) switcher.Start();
		m_List.AddItem(obj);
		return obj.GetComponent<UIListItemContainer>();
	}
	
	public override void Show()
	{
		base.Show();
		
		StartMusic();
		
		int overallEarned, overallTotal;
		ProfileManScript.GetInstance().CalculateOverallStars(out overallEarned, out overallTotal);
		m_StarsValue.Text = overallEarned+"/"+overallTotal;
		
		m_Back.AddValueChangedDelegate(BackBtnClick);
		m_TrophyRoom.AddValueChangedDelegate(TrophyRoomClick);
		m_Stats.AddValueChangedDelegate(StatsClick);
		
		m_Templates.SetActive(true);
		ProfileManScript scoreMan = ProfileManScript.GetInstance();
		int themesCount = GameManScript.Instance.NumThemes;
		
		// The profile flag is reset to -1 below, so the reveal plays only once.
		newThemeShowingIndex = scoreMan.NewThemeShowingIndex;
		if (newThemeShowingIndex == -1)
		{
			showingNewThemeState = ShowingNewThemeState.Inactive;
		}
		else
		{
			newThemeOpened = (scoreMan.GetThemeStatus(newThemeShowingIndex) == ProfileManScript.ThemeStatus.Opened);			
			showingNewThemeState = ShowingNewThemeState.Preparing;
			timer = NewThemePreparingTime;
			
			scoreMan.NewThemeShowingIndex = -1;
		}
		
		int count = Mathf.Min(themesCount, m_ThemeItems.Length);
		
		for (int i=0; i<count; i++)
		{
			int index = i;
			ProfileManScript.ThemeStatus status = scoreMan.GetThemeStatus(i);
			// The revealed theme's item starts drawn closed even if it is already opened, so the
			// Opening step can animate it.
			bool opened = (status == ProfileManScript.ThemeStatus.Opened) && (newThemeShowingIndex != i);
			
			UIListItemContainer item = CreateItem(m_ThemeItems[index]);
			if (item != null)
			{
				// The item name is its theme index, which OnThemeClick, TrophyRoomClick and
				// StatsClick parse back.
				item.gameObject.name = index.ToString();
				item.transform.localPosition += m_Offset;
				
				GUIThemeItemScript themeItemScript = item.gameObject.GetComponent(typeof(GUIThemeItemScript)) as GUIThemeItemScript;
				if (themeItemScript != null)
				{
					themeItemScript.SetInfo(overallEarned, scoreMan.Theme_GetStarsCount(i));
					themeItemScript.OnThemeClick += this.OnThemeClick;
					themeItemScript.SetClosedFactor(opened ? 0.0f : 1.0f);
				}
			}
		}
		
		// The gift item uses the prefab at index count, so m_ThemeItems needs one more entry than
		// count. It gets its own handler, which opens GiftUrl.
		UIListItemContainer giftThemeItem = CreateItem(m_ThemeItems[count]);
		giftThemeItem.gameObject.name = count.ToString();
		giftThemeItem.transform.localPosition += m_Offset;
		(giftThemeItem.gameObject.GetComponent(typeof(GUIThemeItemScript)) as GUIThemeItemScript).OnThemeClick += giftThemeItem_OnThemeClick;
		
		// A duration of 0 jumps straight to the current theme.
		m_List.ScrollToItem(GameManScript.Instance.CurrentTheme,0);
		
		// Templates are active only while the items are being cloned.
		m_Templates.SetActive(false);
		
		m_HelpPanelCloseBtn.AddValueChangedDelegate(CloseBtnClick);
		m_HelpPanelBuyOneBtn.AddValueChangedDelegate(BuyOneBtnClick);
		m_HelpPanelBuyManyBtn.AddValueChangedDelegate(BuyManyBtnClick);
	}


	void CloseBtnClick(IUIObject obj)
	{
		
		SetMainControlsActive(true);
		m_HelpPanel.SetActive(false);
		m_TrophyRoom.gameObject.SetActive(true);
	}

	/// <summary>
	/// On success the panel closes and the selected theme is queued for Update to enter.
	/// </summary>
	void OnBuyOneThemeComplete(bool result)
	{
		if(result)
		{
			CloseBtnClick(null);
			needToEnterTheme = selectedTheme;
		}
	}

	void OnBuyAllThemesComplete(bool result)
	{
		if(result)
		{
			CloseBtnClick(null);
			needToEnterTheme = selectedTheme;
		}
	}

	void BuyOneBtnClick(IUIObject obj)
	{
		if(showingNewThemeState != ShowingNewThemeState.Inactive)
			return;

		InAppManagerScript.Instance.BuyOneTheme( selectedTheme, OnBuyOneThemeComplete );

	}
	
	
	void BuyManyBtnClick(IUIObject obj)
	{
		if(showingNewThemeState != ShowingNewThemeState.Inactive)
			return;

		InAppManagerScript.Instance.BuyAllThemes( OnBuyAllThemesComplete );
	}
	
	
	void giftThemeItem_OnThemeClick(GUIThemeItemScript themeItem)
	{
		if (showingNewThemeState != ShowingNewThemeState.Inactive)
		{
			return;
		}		
		Application.OpenURL(GiftUrl);
	}
	
	void OnThemeClick(GUIThemeItemScript themeItem)
	{
		if (showingNewThemeState != ShowingNewThemeState.Inactive)
		{
			return;
		}
		// Only the snapped, centred item responds; clicks on other visible items are ignored.
		if (themeItem.gameObject != m_List.SnappedItem.gameObject) return;
		
		int index = int.Parse(m_List.SnappedItem.gameObject.name);
		ProfileManScript scoreMan = ProfileManScript.GetInstance();
		ProfileManScript.ThemeStatus status = scoreMan.GetThemeStatus(index);
			
		if (status != ProfileManScript.ThemeStatus.Opened)
		{
			if (m_ThemeClosedClick != null) m_ThemeClosedClick.Play();
			
			// For example, a theme needing 30 stars when 22 are earned shows 8.
			int numStarsToOpen = scoreMan.Theme_GetStarsCount(index) - scoreMan.GetTotalStarsEarned();
			ShowHelpScreen(index, numStarsToOpen);
		}
		else
		{
			if (m_ThemeOpenedClick != null) m_ThemeOpenedClick.Play();
			
			GameManScript.Instance.TemproraryLockInputUI();
			GameManScript.Instance.EnterTheme(index);
		}	
	}
		

	void TrophyRoomClick(IUIObject obj)
	{
		if (showingNewThemeState != ShowingNewThemeState.Inactive)
			return;
			
		int index = 0;
		// If the name is not numeric, TryParse leaves index at 0, so theme 0 is used.
		if (int.TryParse(m_List.SnappedItem.name, out index))
		{
		}

		// Sets the current theme silently before switching to the trophy room.
		GameManScript.Instance.EnterThemeSilent(index);
		GameManScript.Instance.TemproraryLockInputUI();
		MenuManScript.Instance.Goto(MenuManScript.State.TrophyRoom);		
	}

	void StatsClick(IUIObject obj)
	{
		if (showingNewThemeState != ShowingNewThemeState.Inactive)
			return;
			
		int index = 0;
		if (int.TryParse(m_List.SnappedItem.name, out index))
		{
		}

		GameManScript.Instance.EnterThemeSilent(index);
		MenuManScript.Instance.Goto(MenuManScript.State.Statistic);		
	}

	void BackBtnClick(IUIObject obj)
	{
		if (showingNewThemeState != ShowingNewThemeState.Inactive)
			return;
			
		GameManScript.Instance.TemproraryLockInputUI();
		MenuManScript.Instance.Goto( MenuManScript.State.MainMenu );
	}
}
