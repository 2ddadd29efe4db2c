/*
 * Owns one looping music source, added to this persistent object in Awake, and the music and
 * effect volumes and mute flags read from the profile. Each mute setter rereads the profile first,
 * so that writing all four values back stores the saved volumes and not stale fields, then applies
 * them. Applying sets the music volume at once and sends OnVolumeChanged to every GameObject
 * found; effect sources read SfxVolume, which is 0 while muted. GetInstance searches by the
 * SoundMan tag on every call.
 */
using UnityEngine;

public class SoundManScript : MonoBehaviour
{
	public AudioClip[] m_Musics;

	private AudioSource m_MusicSource;
	private string m_MusicName = string.Empty;

	private float m_SfxVolume = 1.0f;
	private float m_MusicVolume = 1.0f;
	private bool m_SfxMuted = false;
	private bool m_MusicMuted = false;

	public static SoundManScript GetInstance()
	{
		GameObject o = GameObject.FindWithTag("SoundMan");
		if (o != null)
		{
			return o.GetComponent(typeof(SoundManScript)) as SoundManScript;
		}
		return null;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		m_MusicSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		m_MusicSource.loop = true;
	}

	void Start()
	{
		UpdateSoundVolumes();
	}

	public float SfxVolume
	{
		get { return m_SfxMuted ? 0.0f : m_SfxVolume; }
	}

	public bool SfxMuted
	{
		get { return m_SfxMuted; }
		set
		{
			ReadProfile();
			m_SfxMuted = value;
			WriteProfile();
			ApplyVolumes();
		}
	}

	public bool MusicMuted
	{
		get { return m_MusicMuted; }
		set
		{
			ReadProfile();
			m_MusicMuted = value;
			WriteProfile();
			ApplyVolumes();
		}
	}

	public void StartMusic(string name)
	{
		if (string.IsNullOrEmpty(name))
			return;

		// A request for the music already playing keeps it running; the same name on a stopped
		// source plays it again.
		if (name == m_MusicName && m_MusicSource.isPlaying)
			return;

		AudioClip clip = null;
		foreach (AudioClip c in m_Musics)
		{
			if (c != null && c.name == name)
			{
				clip = c;
				break;
			}
		}

		if (clip == null)
		{
			// An unknown name leaves the current music as it is.
			print("music not found: " + name);
			return;
		}

		m_MusicName = name;
		m_MusicSource.Stop();
		m_MusicSource.clip = clip;
		m_MusicSource.volume = m_MusicMuted ? 0.0f : m_MusicVolume;
		m_MusicSource.Play();
		print("music: " + name);
	}

	public void UpdateSoundVolumes()
	{
		ReadProfile();
		ApplyVolumes();
	}

	private void ReadProfile()
	{
		ProfileManScript profile = ProfileManScript.GetInstance();
		if (profile != null)
		{
			// Without a profile the fields keep their last values, at first full volume and
			// unmuted.
			profile.GetSoundVolumes(out m_MusicVolume, out m_SfxVolume, out m_SfxMuted, out m_MusicMuted);
		}
	}

	private void WriteProfile()
	{
		ProfileManScript profile = ProfileManScript.GetInstance();
		if (profile != null)
		{
			profile.SetSoundVolumes(m_SfxMuted, m_MusicMuted, m_MusicVolume, m_SfxVolume);
		}
	}

	// the music follows at once, every other sound source on its OnVolumeChanged
	private void ApplyVolumes()
	{
		m_MusicSource.volume = m_MusicMuted ? 0.0f : m_MusicVolume;

		// Unity's FindObjectsOfType returns only active objects, so inactive ones get no message.
		Object[] allObjects = FindObjectsOfType(typeof(GameObject));
		foreach (GameObject obj in allObjects)
		{
			obj.SendMessage("OnVolumeChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
}
