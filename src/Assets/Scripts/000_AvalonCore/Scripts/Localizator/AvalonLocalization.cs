/*
 * A singleton kept across scene loads that parses the strings table once, on first use, and
 * returns texts by key in the current language. The first row read names the languages, and each
 * later row maps its key to texts in the same column order. The current language comes from
 * PlayerPrefs and falls back to defaultLanguage when the table lacks it. Switching saves the
 * choice and calls Localize on every ILocalized in every scene root's tree.
 */
using System.Collections.Generic;
using UnityEngine;

// The strings table: Resources/Localization/Strings, tab-separated, UTF-8.
// The first line names the languages: key<TAB>English<TAB>Russian...; then key<TAB>text<TAB>text...
// Empty lines and lines starting with # are skipped; \n in a text is a line break.
public class AvalonLocalization : AvalonSingletonMonoBehaviourAuto<AvalonLocalization>
{
	public string defaultLanguage = "English";

	const string tablePath = "Localization/Strings";
	const string languagePref = "Language";

	private List<string> m_Languages;
	private Dictionary<string, string[]> m_Strings;
	private string m_CurrentLanguage;

	public override bool Awake()
	{
		if (!base.Awake())
			return false;

		DontDestroyOnLoad(gameObject);
		return true;
	}

	public string currentLanguage
	{
		get
		{
			if (m_CurrentLanguage == null)
			{
				// Read once and cached; a stored language missing from the table becomes
				// defaultLanguage.
				m_CurrentLanguage = KnownLanguage(PlayerPrefs.GetString(languagePref, defaultLanguage));
			}
			return m_CurrentLanguage;
		}
	}

	public string GetString(string key)
	{
		Load();

		string[] texts;
		// A key not in the table comes back unchanged, so a missing text shows its key.
		if (key == null || !m_Strings.TryGetValue(key, out texts))
			return key;

		string text = GetText(texts, currentLanguage);
		// An empty or missing cell falls back to the default language, then to the key. With
		// languages English and Russian, the row "PLAY\tPlay" gives Russian null (index 1 ≥ length
		// 1), so "Play" is returned.
		if (string.IsNullOrEmpty(text))
			text = GetText(texts, defaultLanguage);

		return string.IsNullOrEmpty(text) ? key : text;
	}

	// the next language of the table
	public void SwitchLanguage()
	{
		Load();
		int index = m_Languages.IndexOf(currentLanguage);
		// Wraps around, so the last language goes to the first.
		SwitchLanguage(m_Languages[(index + 1) % m_Languages.Count]);
	}

	public void SwitchLanguage(string lang)
	{
		m_CurrentLanguage = KnownLanguage(lang);
		PlayerPrefs.SetString(languagePref, m_CurrentLanguage);

		// hidden menus too (the main menu while the settings show): every scene root's tree, inactive parts included
		foreach (Object o in FindObjectsOfType(typeof(Transform)))
		{
			Transform root = (Transform)o;
			// Only roots are walked, so each tree is visited once.
			if (root.parent != null)
				continue;
			foreach (Component c in root.GetComponentsInChildren(typeof(MonoBehaviour), true))
			{
				ILocalized localized = c as ILocalized;
				if (localized != null)
				{
					localized.Localize();
				}
			}
		}
	}

	private string KnownLanguage(string lang)
	{
		Load();
		return m_Languages.Contains(lang) ? lang : defaultLanguage;
	}

	private string GetText(string[] texts, string lang)
	{
		int index = m_Languages.IndexOf(lang);
		return (index >= 0 && index < texts.Length) ? texts[index] : null;
	}

	private void Load()
	{
		// Non-null marks the table loaded, even when loading failed.
		if (m_Strings != null)
			return;

		m_Strings = new Dictionary<string, string[]>();
		m_Languages = new List<string>();

		TextAsset table = Resources.Load(tablePath) as TextAsset;
		if (table == null)
		{
			print("failed to load: " + tablePath);
		}
		else
		{
			string[] lines = table.text.Split('\n');
			foreach (string line in lines)
			{
				string s = line.TrimEnd('\r');
				if (s.Length == 0 || s[0] == '#')
					continue;

				string[] cells = s.Split('\t');
				string[] texts = new string[cells.Length - 1];
				for (int i = 1; i < cells.Length; i++)
				{
					texts[i - 1] = cells[i].Replace("\\n", "\n");
				}

				// The first row read is the header of language names.
				if (m_Languages.Count == 0)
					m_Languages.AddRange(texts);
				else
					m_Strings[cells[0]] = texts;
			}
		}

		// With no table there is still one language, so SwitchLanguage's modulo never divides by
		// zero.
		if (m_Languages.Count == 0)
			m_Languages.Add(defaultLanguage);
	}
}
