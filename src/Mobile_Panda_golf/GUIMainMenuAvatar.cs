/*
 * Drives the main-menu panda sprite. Idle animations, picked at random by weight, play back to
 * back, and a press that starts on the panda's collider plays a randomly picked push animation at
 * once. PlayIdle only queues the next idle state, and OnAnimationComplete plays the queued state
 * when the current animation ends. PlayImmediately starts the animation named after the state with
 * its matching sound and clears the queue. The weights are summed once in Start.
 */
using UnityEngine;

public class GUIMainMenuAvatar : MonoBehaviour {
    public enum eState
    {
        Stopped,
        Idle_normal0,
        Idle_normal1,
        Idle_normal2,
        Idle_smile1,
        Idle_smile2,
        Idle_smile0,

        PushAvatar,
        PushManyAvatar,
        BadShotAgain,
    }

    [System.Serializable]
    public class AnimationInfo
    {
        public eState m_State;
        public AudioClip m_Sound;
        /// <summary>
        /// Relative weight; the chance of an entry is its weight divided by the sum of its array's
        /// weights.
        /// </summary>
        public float m_Prob;
    }
    /// <summary>
    /// Element order must follow the enum: idle element i supplies the sound for Idle_normal0 + i,
    /// and push element i the sound for PushAvatar + i.
    /// </summary>
    public AnimationInfo[] m_IdleAnimations;
    public AnimationInfo[] m_PushAnimations;

    public Collider PandaCollider;

    private SuperSprite m_SpriteScript;
    private eState m_State = eState.Stopped;
    private eState m_NextState = eState.Stopped;

    private float m_IdleProbSum = 0;
    private float m_PushProbSum = 0;

    void Start()
    {
        m_IdleProbSum = 0f;
        m_PushProbSum = 0f;
        foreach (var it in m_IdleAnimations)
        {
            m_IdleProbSum += it.m_Prob;
        }
        foreach (var it in m_PushAnimations)
        {
            m_PushProbSum += it.m_Prob;
        }

        m_SpriteScript = GetComponent(typeof(SuperSprite)) as SuperSprite;
        m_SpriteScript.StopAnim();
        m_SpriteScript.SetAnimCompleteDelegate(OnAnimationComplete);
        m_State = m_NextState = eState.Stopped;
        PlayIdle();
        // Plays the idle picked just above at once, instead of waiting for an animation to
        // complete.
        OnAnimationComplete(m_SpriteScript);

        m_bWasDown = false;

    }
    public void PlayIdle()
    {
        // Weighted pick by walking cumulative sums; with weights 1, 2, 1 (sum 4), a draw of 2.5
        // passes 1 and stops at 3, so the second entry wins. If nothing is picked, as with an
        // empty array, the state stays Stopped.
        float probSpawn = Random.Range(0f, m_IdleProbSum);
        eState state = eState.Stopped;
        float prob = 0;
        foreach (var it in m_IdleAnimations)
        {
            prob += it.m_Prob;
            if (probSpawn < prob)
            {
                state = it.m_State;
                break;
            }
        }

        m_NextState = state;
    }

    public void PlayPush()
    {
        print("PlayPush");
        float probSpawn = Random.Range(0f, m_PushProbSum);
        eState state = eState.Stopped;
        float prob = 0;
        foreach (var it in m_PushAnimations)
        {
            prob += it.m_Prob;
            if (probSpawn < prob)
            {
                state = it.m_State;
                break;
            }
        }
        PlayImmediately(state);
    }

    private void OnAnimationComplete(SuperSprite s)
    {
        // With nothing queued, a new idle is picked so the panda never stands still.
        if (m_NextState == eState.Stopped)
        {
            PlayIdle();
        }
        PlayImmediately(m_NextState);
    }

    private void PlayImmediately(eState state)
    {
        m_State = state;
        // The animation is looked up by the enum member's name, so sprite animations must be named
        // exactly like the states.
        m_SpriteScript.PlayAnim(m_State.ToString());

        if (m_State <= eState.Idle_smile0)
        {
            audio.clip = m_IdleAnimations[(int)state - (int)eState.Idle_normal0].m_Sound;
        }
        else
        {
            audio.clip = m_PushAnimations[(int)state - (int)eState.PushAvatar].m_Sound;
        }

        if (audio.clip != null)
        {
            audio.volume = SoundManScript.GetInstance().SfxVolume;
            audio.Play();
        }

        // Clearing the queue makes the next completion pick a fresh idle.
        m_NextState = eState.Stopped;
    }

    private bool m_bWasDown = false;

    private Vector3 m_TmpVec;
    private bool TouchInRect()
    {
        m_TmpVec.x = Input.mousePosition.x;
        m_TmpVec.y = Input.mousePosition.y;
        m_TmpVec.z = 0;

        Ray ray = Camera.main.ScreenPointToRay(m_TmpVec);
        RaycastHit hit;
        // Only PandaCollider is tested, up to 1000 units from the camera.
        PandaCollider.Raycast(ray, out hit, 1000.0f);

        return hit.collider != null;
    }

    private void Update()
    {
        bool down = Input.GetMouseButton(0);
        // A push fires only on the frame the press starts over the panda; holding the button does
        // not repeat it, and release resets the flag.
        if (!m_bWasDown && down && TouchInRect())
        {
            PlayPush();
            m_bWasDown = true;
        }
        if (!down && m_bWasDown && TouchInRect())
        {
            m_bWasDown = false;
        }
        if (!down)
        {
            m_bWasDown = false;
        }
    }
}
