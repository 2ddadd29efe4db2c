/*
 * Drives the panda's child sprite by chaining animations: each Play starts one animation and
 * stores the one to follow, and the sprite's completion callback starts that stored one, so idle
 * and the replica repeat and the balls-empty animation falls back to idle. Hide stops and
 * deactivates the sprite until the next Play shows it again. The instance is found by the Avatar
 * tag and cached.
 */
using UnityEngine;

// the panda on the level's screen
public class AvatarScript : MonoBehaviour
{
	private SuperSprite m_Sprite;	// the child sprite, found on first use

	public string m_IdleAnim = "Idle";
	public string m_BallsEmptyAnim = "BallsEmpty";
	public string m_ReplicaAnim = "Replica";

	private static AvatarScript s_Instance;

	private string m_NextAnim;
	private bool m_bHidden = false;

	public static AvatarScript GetInstance()
	{
		if (s_Instance == null)
		{
			GameObject o = GameObject.FindWithTag("Avatar");
			if (o != null)
			{
				s_Instance = o.GetComponent(typeof(AvatarScript)) as AvatarScript;
			}
		}
		return s_Instance;
	}

	private SuperSprite Sprite
	{
		get
		{
			if (m_Sprite == null)
			{
				m_Sprite = GetComponentInChildren(typeof(SuperSprite)) as SuperSprite;
			}
			return m_Sprite;
		}
	}

	void Start()
	{
		Sprite.SetAnimCompleteDelegate(OnAnimationComplete);

		// A Play called before Start has already set the follow-up, so idle starts only when none
		// was set.
		if (m_NextAnim == null)
		{
			PlayIdleNow();
		}
	}

	public void Hide()
	{
		m_bHidden = true;
		Sprite.StopAnim();
		Sprite.gameObject.SetActive(false);
	}

	public void PlayIdleNow()
	{
		Play(m_IdleAnim, m_IdleAnim);
	}

	// talks until PlayIdleNow
	public void PlayReplica()
	{
		Play(m_ReplicaAnim, m_ReplicaAnim);
	}

	public void PlayBallsEmpty()
	{
		Play(m_BallsEmptyAnim, m_IdleAnim);
	}

	private void Play(string anim, string nextAnim)
	{
		m_bHidden = false;
		Sprite.gameObject.SetActive(true);
		m_NextAnim = nextAnim;
		Sprite.PlayAnim(anim);
	}

	private void OnAnimationComplete(SuperSprite sprite)
	{
		// A completion that arrives while hidden must not restart the deactivated sprite.
		if (m_bHidden)
			return;

		Sprite.PlayAnim(m_NextAnim);
	}
}
