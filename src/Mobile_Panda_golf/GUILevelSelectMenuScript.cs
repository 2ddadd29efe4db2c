/*
 * Builds the level-select screen for the current theme each time it is shown. Levels are laid out
 * in pages of m_Rows by m_Columns buttons. Each page is a UIListItemContainer added to the scroll
 * list, and each button is cloned from a template chosen by the level's status. Layout values come
 * from AspectSettings, indexed by the current aspect type. A click only stores the chosen level in
 * m_iLevel, and the next Update enters it. Hide clears the list and removes the delegates Show
 * added, so each Show builds the pages afresh.
 */
using UnityEngine;

public class GUILevelSelectMenuScript : BaseGuiScript {
    public UIButton m_BackBtn;
    public GameObject m_ButtonTemplates;
    public UIButton m_OpenBtn;
    public UIButton m_Star0Btn;
    public UIButton m_Star1Btn;
    public UIButton m_Star2Btn;
    public UIButton m_Star3Btn;
    public UIButton m_BlockedBtn;

    public SpriteText m_StarsText;

    [System.Serializable]
    public class Settings
    {
        public Vector3 m_LeftTopPos;
        public Vector2 m_Space;
        public float m_ListSpace;
    }
    /// <summary>
    /// Indexed by the integer value of AspectCorrectionScript.GetAspectType(), so it needs one
    /// entry per aspect type.
    /// </summary>
    public Settings[] AspectSettings;

    public int m_Rows = 5;
    public int m_Columns = 4;

    public UIScrollList m_LevelList;

    /// <summary>
    /// 0 means no level is pending; otherwise it holds the chosen level index plus one, so that
    /// index 0 can still be stored.
    /// </summary>
    private int m_iLevel = 0;

    private void Awake()
    {
    }

    private void Start()
    {

    }

    public override void Hide()
    {
        // Removes the pages built by Show, so the next Show does not add them a second time.
        m_LevelList.ClearList(true);
        m_BackBtn.RemoveValueChangedDelegate(BackBtnClick);
        m_LevelList.RemoveItemSnappedDelegate(OnSnapItem);
    }

    public override void Show()
    {
        StartMusic();

        GameManScript.Instance.InitGameCenter();
        GameManScript.Instance.PostScoresToLeaderBoard();

        int aspectNum = (int)AspectCorrectionScript.GetAspectType();
        Settings settings = AspectSettings[aspectNum];

        m_BackBtn.AddValueChangedDelegate(BackBtnClick);
        
        ProfileManScript.GetInstance().UpdateLevelsNumbers();

        int levels = GameManScript.Instance.NumLevels;
        int theme = GameManScript.Instance.CurrentTheme;
        // With no levels in the current theme, theme 0 is entered and both values are read again.
        if (levels == 0)
        {
            GameManScript.Instance.EnterTheme(0);
            levels = GameManScript.Instance.NumLevels;
            theme = GameManScript.Instance.CurrentTheme;
        }

        var backselector = GetComponentInChildren(typeof(GUIThemeBackSelectorScript)) as GUIThemeBackSelectorScript;
        backselector.Show(theme);

        ProfileManScript prof = ProfileManScript.GetInstance();
        GameObject btnObject = null;
        Vector3 pos;
        
        int items_num = m_Rows * m_Columns;
        // Ceiling division: 45 levels at 5 x 4 = 20 per page gives (45 + 19) / 20 = 3 pages, and
        // the last page has 5 buttons.
        int num_lists = (levels + items_num - 1) / items_num;
        float correction = AspectCorrectionScript.CorrectionCoef();
        // Only the horizontal step is scaled by the aspect correction; the vertical step is used
        // as set.
        float stepX = settings.m_Space.x * correction;
        for (int listIndex = 0; listIndex < num_lists; ++listIndex)
        {
            var item_container = new GameObject(listIndex.ToString());
            item_container.transform.position = m_LevelList.transform.position;
            item_container.transform.rotation = m_LevelList.transform.rotation;
            item_container.transform.parent = m_LevelList.transform.parent;

            item_container.AddComponent(typeof(UIListItemContainer));

            // Every page uses the same start position; pages differ only in where the scroll list
            // places their container.
            Vector3 startPos = AspectCorrectionScript.CorrectPosition(settings.m_LeftTopPos);
            
            for (int rowIndex = 0; rowIndex < m_Rows; ++rowIndex)
            {
                for (int columIndex = 0; columIndex < m_Columns; ++columIndex)
                {
                    // Counts row by row within a page, offset by whole pages; page 1, row 2,
                    // column 3 with 4 columns gives 2*4 + 3 + 20 = 31.
                    int linearLevelIdx = rowIndex * m_Columns + columIndex + listIndex * items_num;
                    if (linearLevelIdx < levels)
                    {
                        ProfileManScript.LevelInfo info = prof.GetLevelInfo(theme, linearLevelIdx);
                        pos = new Vector3(startPos.x + columIndex * stepX, startPos.y - rowIndex * settings.m_Space.y, 0);

                        UIButton btnPrefab = null;
                        // Opened and the four Complete statuses each have their own template; any
                        // other status gets the blocked template.
                        switch (info.Status)
                        {
                            case ProfileManScript.LevelStatus.Opened:
                                btnPrefab = m_OpenBtn;
                                break;
                            case ProfileManScript.LevelStatus.Complete:
                                btnPrefab = m_Star0Btn;
                                break;
                            case ProfileManScript.LevelStatus.CompleteStar1:
                                btnPrefab = m_Star1Btn;
                                break;
                            case ProfileManScript.LevelStatus.CompleteStar2:
                                btnPrefab = m_Star2Btn;
                                break;
                            case ProfileManScript.LevelStatus.CompleteStar3:
                                btnPrefab = m_Star3Btn;
                                break;
                            default:
                                btnPrefab = m_BlockedBtn;
                                break;
                        }

                        // The clone keeps the template's depth, so only x and y come from the
                        // grid.
                        pos.z = btnPrefab.transform.position.z;
                        btnObject = Instantiate(btnPrefab.gameObject, pos, Quaternion.identity) as GameObject;
                        var contentSwitchers = btnObject.GetComponentsInChildren<FontContentSwitcherScript>();                        
                        foreach (var content in contentSwitchers)
                        {
                            content.Start();
                        }
                        UIButton btn = btnObject.GetComponent(typeof(UIButton)) as UIButton;
                        // The name is the index plus one; OnLevelBtnClick parses it back and
                        // subtracts one.
                        btnObject.name = (linearLevelIdx + 1).ToString();
                        btnObject.transform.parent = item_container.transform;
                        if (btn)
                            btn.AddValueChangedDelegate(OnLevelBtnClick);
                        SpriteText text = btnObject.GetComponentInChildren(typeof(SpriteText)) as SpriteText;
                        if (text)
                        {
                            // The label shows the profile's LinearIndex for the level, not the
                            // loop index.
                            text.Text = info.LinearIndex.ToString();
                        }
                    }
                }
            }
            m_LevelList.AddItem(item_container);
        }

        if (m_StarsText)
        {
            int totalStars, collectedStars;
            prof.GetThemeInfo(theme, out collectedStars, out totalStars);
            m_StarsText.Text = collectedStars.ToString() + "/" + totalStars.ToString();
        }

        // The templates are hidden after cloning, so only the clones stay visible.
        HideTemplateButtons();

        int pageOpen = 0;
        int lastLevel = ProfileManScript.GetInstance().GetLastLevel(GameManScript.Instance.CurrentTheme);
        // Opens the page that holds the last level; lastLevel 27 with 20 per page gives page 1.
        pageOpen = lastLevel / items_num;
        m_LevelList.ScrollToItem(pageOpen, 0.0f);
        m_LevelList.AddItemSnappedDelegate(OnSnapItem);
        UpdatePageInfos(0);
    }

    private void UpdatePageInfos(int page)
    {
    }

    private void OnSnapItem(IUIListObject item)
    {
    }

    private void OnLevelBtnClick(IUIObject obj)
    {
        int theme = GameManScript.Instance.CurrentTheme;
        ProfileManScript prof = ProfileManScript.GetInstance();

        // The level comes from the button's name set in Show, so that name must stay "index + 1".
        int levelIndex = int.Parse(obj.gameObject.name) - 1;
        // Clicks on closed levels are ignored.
        if (prof.GetLevelInfo(theme, levelIndex).Status == ProfileManScript.LevelStatus.Closed)
            return;
        // Stored plus one so that 0 keeps meaning "nothing pending".
        m_iLevel = levelIndex+1;
    }

    private void HideTemplateButtons()
    {
        m_ButtonTemplates.SetActive(false);
    }

    private void BackBtnClick(IUIObject obj)
    {
        GameManScript.Instance.TemproraryLockInputUI();
        MenuManScript.Instance.Goto(MenuManScript.State.ThemeSelect);
    }

    private void Update()
    {
        // On Android the Escape key takes the same path as the back button.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            BackBtnClick(new UIButton());
            return;
        }

        // Enters the stored level one frame after the click, then clears the request so it runs
        // only once.
        if (m_iLevel != 0)
        {
            GameManScript.Instance.EnterLevel(m_iLevel-1, false);
            m_iLevel = 0;
        }
    }
}
