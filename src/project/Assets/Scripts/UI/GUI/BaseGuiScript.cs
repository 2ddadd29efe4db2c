/*
 * Base GUI screen whose Show starts the MusicName track through SoundManScript; Hide does nothing.
 */
using UnityEngine;

public class BaseGuiScript : MonoBehaviour {
	
	public string MusicName;
	
	public virtual void StartMusic ()
	{
		SoundManScript.GetInstance().StartMusic(MusicName);		
	}
	
	public virtual void Show()
	{
		StartMusic();
	}
	
	public virtual void Hide()
	{
		
	}
}
