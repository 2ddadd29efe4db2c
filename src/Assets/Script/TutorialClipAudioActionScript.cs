/*
 * Tutorial step that plays an audio source on start and stops it on skip, ignoring a missing
 * source.
 */
using UnityEngine;


[AddComponentMenu("Avalon/Tutorial/ActionAudio")]
public class TutorialClipAudioActionScript : TutorialActionScript 
{
	public AudioSource m_Audio;
	
	override public void Started()
	{
		if(m_Audio != null)
		{
			m_Audio.Play();
		}
	}
	
    override public void Skip()
	{
		base.Skip();
		
		if(m_Audio != null)
		{
			m_Audio.Stop();
		}
	}
}
