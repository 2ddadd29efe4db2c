using UnityEngine;

// plays its object's AudioSource at the effects volume
public class AudioSourceHelperScript : MonoBehaviour
{
	public void Play()
	{
		AudioSource source = audio;
		if (source == null)
			return;

		SoundManScript soundMan = SoundManScript.GetInstance();
		source.volume = soundMan != null ? soundMan.SfxVolume : 1.0f;
		source.Play();
	}

	public void Stop()
	{
		if (audio != null)
		{
			audio.Stop();
		}
	}
}
