using UnityEngine;

public class GUIThemeBackSelectorScript : MonoBehaviour {

    public GameObject[] m_ThemesBack;

	// Use this for initialization
	void Start () {
	
	}
    public void Show(int theme)
    {
        for (int i = 0; i < m_ThemesBack.Length; i++)
        {
            m_ThemesBack[i].SetActive(i == theme);
        }
    }
	// Update is called once per frame
	void Update () {
	
	}
}
