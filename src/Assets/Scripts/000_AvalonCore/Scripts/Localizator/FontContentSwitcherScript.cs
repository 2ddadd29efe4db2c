/// <summary>
/// Replaces a SpriteText's font with the font of the same name under the content-switch manager's
/// fonts folder. This runs at Start, or earlier through ForceStart, and the m_bStarted flag stops
/// it from running twice.
/// </summary>
[UnityEngine.AddComponentMenu ("Avalon/FontContentSwitcherScript")]
public class FontContentSwitcherScript : UnityEngine.MonoBehaviour
{
   	public static void Switch (SpriteText spriteText)
   	{
      		ContentSwitchManScript mgr = ContentSwitchManScript.Instance;
		if (mgr != null)
         	{
	         	string path = mgr.FontsPath + spriteText.font.name;
         		const string prefix = "Resources/"; 
         		// Cuts the first ten characters (the length of "Resources/") whatever they are,
         		// because Resources.Load takes paths relative to a Resources folder; FontsPath is
         		// expected to begin with that prefix.
         		path = path.Substring (prefix.Length);
         		UnityEngine.TextAsset font = (UnityEngine.Resources.Load(path) as UnityEngine.TextAsset);
 	        	
 				if (font == null)
 				{
 					print("failed to load: " + path);
 					return;
 				}
 				
 				spriteText.SetFont (font, spriteText.renderer.material);
         	}
   	}

	private bool m_bStarted = false;
	
	public void ForceStart ()
	{
		m_bStarted = true;
		if (ContentSwitchManScript.Instance.Enabled == false) 
		{
			return;
		}		
		
		SpriteText spriteText = gameObject.GetComponent<SpriteText>();
		if (spriteText != null) 
		{
			Switch(spriteText);
		}
	}
	
	public void Start ()
	{
		if (m_bStarted)
			return;
		
		ForceStart();
	}
}
